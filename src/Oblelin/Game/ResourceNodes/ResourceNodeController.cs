/*
 * Links a GameObject to its resource node entity and reads the node's config and current grow
 * stage from the ECS world on every access. Init must supply the entity before either property is
 * read.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.ResourceNodes
{
    public class ResourceNodeController : MonoBehaviour, IEntityRefHandler
    {
        Entity m_entity;
        EntityManager m_entityManager;

        public Entity Entity => m_entity;

        public ResourceNodeConfig Config => Engine.GeneralECS.Common.ECS.GetConfig<ResourceNodeConfig>(m_entity);
        public int GrowStage => Engine.GeneralECS.Common.ECS.Get<GrowStageComponent>(m_entity).Stage;

        public void Init(EntityManager entityManager, Entity entity)
        {
            m_entityManager = entityManager;
            m_entity = entity;
        }
    }
}
