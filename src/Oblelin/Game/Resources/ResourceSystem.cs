/*
 * Keeps one ECS entity per resource asset in the object database, each holding a config ID and an
 * amount, and changes those amounts when resource events arrive. OnCreate first creates every
 * entity with amount 0, then builds the query and subscribes to the add and remove events;
 * OnDestroy unsubscribes from both. Each handler scans the resource entities for the one whose
 * config ID matches the event's config and rewrites its amount with the change applied. OnUpdate
 * does nothing, so every change comes through the handlers.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Game.Resources
{
    public class ResourceSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Query over every entity with ResourceComponent. Both handlers and the lookup use it.
        /// </summary>
        private EntityQuery m_resourceEntityQuery;

        protected override void OnCreate()
        {
            base.OnCreate();
            // Entities exist before the listeners are added, so every resource is at 0 before any
            // event can arrive.
            InitResourceEntities();
            m_resourceEntityQuery = EntityManager.CreateEntityQuery(
                ComponentType.ReadWrite<ResourceComponent>()
            );
            EventBus.AddListener(ResourceEvents.ADD, OnResourcesAdded);
            EventBus.AddListener(ResourceEvents.REMOVE, OnResourcesRemoved);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.RemoveListener(ResourceEvents.ADD, OnResourcesAdded);
            EventBus.RemoveListener(ResourceEvents.REMOVE, OnResourcesRemoved);
        }

        private void InitResourceEntities()
        {
            foreach (var obj in ObjectDatabase.Instance.GetObjects())
            {
                if (obj is ResourceConfig config)
                {
                    CreateResourceEntity(config, 0);
                }
            }
        }

        private void OnResourcesAdded((ResourceConfig, int) e)
        {
            var entities = m_resourceEntityQuery.ToEntityArray(Allocator.TempJob);
            foreach (var entity in entities)
            {
                var com = EntityManager.GetComponentData<ResourceComponent>(entity);
                // Only the first match is changed, and a config with no entity leaves all amounts
                // unchanged. For example, an amount of 10 and an event of (config, 3) gives 13.
                if (com.ResourceConfigId == e.Item1.Id)
                {
                    EntityManager.SetComponentData(entity, new ResourceComponent
                    {
                        ResourceConfigId = e.Item1.Id,
                        Amount = com.Amount + e.Item2
                    });
                    break;
                }
            }
            entities.Dispose();
        }

        private void OnResourcesRemoved((ResourceConfig, int) e)
        {
            var entities = m_resourceEntityQuery.ToEntityArray(Allocator.TempJob);
            foreach (var entity in entities)
            {
                var com = EntityManager.GetComponentData<ResourceComponent>(entity);
                if (com.ResourceConfigId == e.Item1.Id)
                {
                    // This handler subtracts with no lower bound: 2 minus 5 stores -3.
                    EntityManager.SetComponentData(entity, new ResourceComponent
                    {
                        ResourceConfigId = e.Item1.Id,
                        Amount = com.Amount - e.Item2
                    });
                    break;
                }
            }
            entities.Dispose();
        }

        private void CreateResourceEntity(ResourceConfig resourceConfig, int amount)
        {
            var entity = EntityManager.CreateEntity();
            EntityManager.AddComponentData(entity, new ResourceComponent
            {
                ResourceConfigId = resourceConfig.Id,
                Amount = amount,
            });
        }

        /// <summary>
        /// Returns the first resource entity whose config ID, as a string, equals configId, or
        /// Entity.Null when none matches. The using block disposes the temporary array on both
        /// paths.
        /// </summary>
        private Entity FindResourceEntity(string configId)
        {
            using (var entities = m_resourceEntityQuery.ToEntityArray(Allocator.TempJob))
            {
                foreach (var entity in entities)
                {
                    var com = EntityManager.GetComponentData<ResourceComponent>(entity);
                    if (com.ResourceConfigId.ToString() == configId)
                    {
                        return entity;
                    }
                }
            }
            return Entity.Null;
        }

        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
        }
    }
}
