/*
 * Manages one construction site placed over a building entity: it marks the entity as under
 * construction and not relocatable, sizes its blocking collider and nav mesh volume to the
 * occupied tiles, and picks an animation path. If the preview carries
 * ConstructionPrintBuildingLogic, that drives the sequence; otherwise the ConstructionAnimator
 * does. Once the site collider reports empty, the chosen path plays. Its SpawnBuilding adds
 * SpawnComponent to the entity, the matching ENTITY_SPAWNED event lets it finish, and its Complete
 * removes the components and destroys the site.
 */
using AK.Wwise;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.General.Building;
using Unity.Entities;
using UnityEngine;
using ECS = Oblelin.Engine.GeneralECS.Common.ECS;

namespace Oblelin.Game.Building
{
    public class ConstructionSite : MonoBehaviour
    {
        [SerializeField]
        private BuildColliderHandler m_siteCollider;

        [SerializeField]
        private Transform m_navMeshModifierVolumeTransform;

        [SerializeField]
        private ConstructionAnimator m_constructionAnimator;

        [SerializeField]
        private AK.Wwise.Event m_constructionSound;

        private Entity m_targetBuilding;
        private GameObject m_previewGameObject;

        /// <summary>
        /// Cleared by Kill(true), so a later SpawnBuilding no longer adds SpawnComponent.
        /// </summary>
        private bool m_spawn = true;

        private ConstructionPrintBuildingLogic m_printBuildingLogic;

        public GameObject PreviewGameObject => m_previewGameObject;

        /// <summary>
        /// Must run before the collider reports empty, since OnColliderIsEmpty picks the path from
        /// the field set here.
        /// </summary>
        public void Setup(GameObject previewGameObject, Entity target, RectInt occupiedTiles)
        {
            m_targetBuilding = target;

            m_previewGameObject = previewGameObject;
            ECS.AddObject(m_targetBuilding, new ConstructionSiteComponent
            {
                Instance = gameObject
            });
            ECS.EntityManager.AddComponent<UnRelocatableTagComponent>(m_targetBuilding);

            Vector3 size = new Vector3(occupiedTiles.width, 1, occupiedTiles.height);
            // A RectInt at x 2, y 3 with width 4 and height 2 gives scale (4, 1, 2) and position
            // (4, 0, 4), its centre on the XZ plane.
            Vector3 position = new Vector3(occupiedTiles.center.x, 0, occupiedTiles.center.y);
            m_siteCollider.transform.localScale = size;
            m_siteCollider.transform.position = position;
            m_navMeshModifierVolumeTransform.localScale = size;
            m_navMeshModifierVolumeTransform.position = position;

            m_printBuildingLogic = previewGameObject.GetComponent<ConstructionPrintBuildingLogic>();
            // Without print logic the animator path is used; its events are already subscribed in
            // Awake, so only the print logic needs wiring here.
            if (m_printBuildingLogic == null)
            {
                m_constructionAnimator.Setup(previewGameObject);
                return;
            }

            m_printBuildingLogic.SpawnBuilding += OnConstructionDone;
            m_printBuildingLogic.Complete += OnAnimationDone;
        }

        public void Kill(bool withoutSpawn)
        {
            // Set before either component is killed, so OnConstructionDone reads the new value
            // from then on.
            m_spawn = !withoutSpawn;
            m_constructionAnimator.Kill();
            if (m_printBuildingLogic != null)
            {
                m_printBuildingLogic.Kill();
            }

            // Kill on these components does not raise Complete, so the site runs its own cleanup
            // here.
            OnAnimationDone();
        }

        private void Awake()
        {
            m_siteCollider.ColliderIsEmpty += OnColliderIsEmpty;
            m_constructionAnimator.SpawnBuilding += OnConstructionDone;
            m_constructionAnimator.Complete += OnAnimationDone;
        }

        private void OnDestroy()
        {
            if (m_siteCollider != null)
            {
                m_siteCollider.ColliderIsEmpty -= OnColliderIsEmpty;
            }

            m_constructionAnimator.SpawnBuilding -= OnConstructionDone;
            m_constructionAnimator.Complete -= OnAnimationDone;

            if (m_printBuildingLogic != null)
            {
                m_printBuildingLogic.SpawnBuilding -= OnConstructionDone;
                m_printBuildingLogic.Complete -= OnAnimationDone;
            }
        }

        private void OnColliderIsEmpty()
        {
            if (m_printBuildingLogic != null)
            {
                m_printBuildingLogic.Play();
            }
            else
            {
                m_constructionAnimator.Play();
            }

            if (m_constructionSound.IsValid())
            {
                m_constructionSound.Post(gameObject);
            }

            // Listening starts only now; OnEntitySpawned filters for this site's entity and
            // removes itself on the first match.
            EventBus.AddListener<(Entity entity, GameObject gameObject)>(SpawnSystemEvents.ENTITY_SPAWNED,
                OnEntitySpawned);
        }

        private void OnEntitySpawned((Entity entity, GameObject gameObject) data)
        {
            if (data.entity != m_targetBuilding)
            {
                return;
            }

            EventBus.RemoveListener<(Entity entity, GameObject gameObject)>(SpawnSystemEvents.ENTITY_SPAWNED,
                OnEntitySpawned);

            if (m_printBuildingLogic == null)
            {
                m_constructionAnimator.BuildingSpawned();
                return;
            }

            m_printBuildingLogic.BuildingSpawned();
        }

        private void OnConstructionDone()
        {
            if (m_spawn)
            {
                ECS.Add<SpawnComponent>(m_targetBuilding);
            }
        }

        private void OnAnimationDone()
        {
            ECS.EntityManager.RemoveComponent<ConstructionSiteComponent>(m_targetBuilding);
            ECS.EntityManager.RemoveComponent<UnRelocatableTagComponent>(m_targetBuilding);
            Destroy(gameObject);
        }
    }
}
