/*
 * Runs the construction animation for a building placeholder. Init positions and scales this
 * object over a tile rectangle and wires three callbacks. The animation plays once the collider
 * handler reports it is empty. When it is ready to spawn, a SpawnComponent is added to the
 * placeholder's parent entity. On completion, both the placeholder entity and this GameObject are
 * destroyed.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using static Oblelin.Engine.GeneralECS.Common.ECS;

namespace Oblelin.Game.General.Building
{
    public class BuildAnimator : MonoBehaviour
    {
        [SerializeField] private ConstructionAnimation m_constructionAnimation;
        [SerializeField] BuildColliderHandler m_buildColliderHandler;

        private Entity m_entity;

        public void Init(Entity entity, RectInt rect)
        {
            m_entity = entity;
            // The rectangle is mapped onto the x/z plane at height 0; for example, rect (2,3) with
            // size 4x2 has its center at (4,4), giving position (4,0,4) and scale (4,1,2).
            transform.position = new Vector3(rect.center.x, 0, rect.center.y);
            transform.localScale = new Vector3(rect.width, 1, rect.height);

            m_constructionAnimation.OnComplete += OnComplete;
            m_constructionAnimation.OnReadyToSpawn += OnReadyToSpawn;

            m_buildColliderHandler.ColliderIsEmpty += () =>
            {
                m_constructionAnimation.Play();
            };
        }

        private void OnReadyToSpawn()
        {
            // The building entity is the Parent of the placeholder entity.
            var buildingEntity = ECS.Get<Parent>(m_entity).Value;
            ECS.Add<SpawnComponent>(buildingEntity);
        }

        private void OnComplete()
        {
            ECS.EntityManager.DestroyEntity(m_entity);
            Destroy(gameObject);
        }
    }
}
