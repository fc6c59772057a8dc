/*
 * Finds or creates the single entity that carries TComponent and caches it. The cache is cleared
 * before the world is disposed, through an EventBus listener that Dispose removes. GetValue
 * creates the entity at once through EntityManager, while the overload that takes a buffer records
 * a deferred creation instead.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp
{
    public class SingletonEntity<TComponent> : System.IDisposable where TComponent : struct, IComponentData
    {
        private Entity m_entity;

        public SingletonEntity()
        {
            // The cache is cleared so an entity from a disposed world is not handed out later.
            EventBus.AddListener(ECSEvents.BEFORE_WORLD_DISPOSE, Clear);
        }

        public void Clear()
        {
            m_entity = Entity.Null;
        }

        public void Dispose()
        {
            EventBus.RemoveListener(ECSEvents.BEFORE_WORLD_DISPOSE, Clear);
        }

        public Entity GetValue()
        {
            // Only a null cache triggers a lookup, and a cached entity is returned without
            // checking that it still exists.
            if (m_entity == Entity.Null)
            {
                using EntityQuery query = ECS.CreateReadOnlyQuery<TComponent>();
                using var entities = query.ToEntityArray(Unity.Collections.Allocator.TempJob);
                if (entities.Length == 0)
                {
                    m_entity = ECS.EntityManager.CreateEntity();
                    ECS.Add<TComponent>(m_entity);
                }
                else
                {
                    // When several entities match the query, the first one in the array is used.
                    m_entity = entities[0];
                }
            }
            return m_entity;
        }

        public Entity GetValue(EntityCommandBuffer ecb)
        {
            // Unlike the overload with no buffer, this also looks the entity up again once the
            // cached entity no longer exists.
            if (m_entity == Entity.Null || !ECS.Exists(m_entity))
            {
                using EntityQuery query = ECS.CreateReadOnlyQuery<TComponent>();
                using var entities = query.ToEntityArray(Unity.Collections.Allocator.TempJob);
                if (entities.Length == 0)
                {
                    // Holds a deferred entity from the command buffer, valid only until playback;
                    // after that the existence check forces a new lookup.
                    // A deferred entity already cached is reused until playback creates it.
                    if (m_entity.Index >= 0)
                    {
                        m_entity = ecb.CreateEntity();
                        ecb.AddComponent<TComponent>(m_entity);
                    }
                }
                else
                {
                    m_entity = entities[0];
                }
            }
            return m_entity;
        }
    }
}
