/*
 * Plays a teardown effect for a building just before its entity is removed. A listener registered
 * at load takes the entity's live GameObject, or a construction site's preview object, and
 * detaches it from its component. It then strips non-visual parts, posts the deconstruction sound
 * and adds a ReverseConstructionAnimator whose Complete event destroys the object.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.UI;

namespace Oblelin.Game.Building
{
    public static class DeconstructionHandler
    {
        [RuntimeInitializeOnLoadMethod]
        private static void Init()
        {
            EventBus.AddListener<Entity>(BuildingEvents.ON_BEFORE_REMOVED, OnBeforeBuildingRemoved);
        }

        private static void OnBeforeBuildingRemoved(Entity entity)
        {
            var config = ECS.GetConfig<BuildingConfig>(entity);

            GameObject go;
            // An entity with neither component has nothing to animate and is skipped.
            if (ECS.HasObject<UnityInstanceComponent>(entity))
            {
                var unityInstance = ECS.GetObject<UnityInstanceComponent>(entity);
                go = unityInstance.Instance;
                // Writing the cleared component back means the entity no longer references the
                // object this handler animates and destroys.
                unityInstance.Instance = null;
                ECS.SetObject(entity, unityInstance);
            }
            else if (ECS.HasObject<ConstructionSiteComponent>(entity))
            {
                var constructionSiteUnityInstanceComponent = ECS.GetObject<ConstructionSiteComponent>(entity);
                go = constructionSiteUnityInstanceComponent.Instance;
                constructionSiteUnityInstanceComponent.Instance = null;
                ECS.SetObject(entity, constructionSiteUnityInstanceComponent);
                ConstructionSite construction = go.GetComponent<ConstructionSite>();
                // The site is killed and the effect runs on its preview object instead.
                construction.Kill(true);
                go = construction.PreviewGameObject;
            }
            else
            {
                return;
            }

            RemoveNonRenderStuff(go);
            SingletonScriptableObject<BasePlanningConfig>.Instance.DeconstructionSound.Post(go);

            var animator = go.AddComponent<ReverseConstructionAnimator>();
            animator.Complete += () => { Object.Destroy(go); };

            if (config.BuildableObjectInfo.Vfx != null)
            {
                var animatorVfx = Object.Instantiate(config.BuildableObjectInfo.Vfx, go.transform.position,
                    go.transform.rotation, go.transform).GetComponent<Animator>();
                animatorVfx.StopPlayback();
                animatorVfx.Play("VFX-ConstructGrid-More-Reverse");

                float length = animatorVfx.GetFirstClipDuration();
                // Setup is only reached when a VFX prefab exists, and it uses the length of that
                // prefab's first clip.
                animator.Setup(length);
            }
        }

        private static void RemoveNonRenderStuff(GameObject gameObject)
        {
            foreach (var comp in gameObject.GetComponents<Component>())
            {
                // Renderers, mesh filters, colliders and the Transform stay, so the object still
                // draws. This runs before the animator is added, so the animator is not stripped.
                if (comp is Renderer == false &&
                    comp is MeshFilter == false &&
                    comp is Collider == false &&
                    comp is Transform == false)
                {
                    Object.Destroy(comp);
                }
            }
        }
    }
}
