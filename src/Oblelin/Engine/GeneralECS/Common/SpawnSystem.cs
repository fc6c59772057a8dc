/*
 * Instantiates addressable prefabs for spawn-flagged entities in the current zone and binds each
 * instance back to its entity. While a container is set and a current zone exists, OnUpdate swaps
 * each candidate's SpawnComponent for SpawningComponent and starts an async instantiation under
 * the container. The completion handler runs either immediately or on Completed. It attaches the
 * instance and its Transform, runs injectors and ref handlers, and raises ENTITY_SPAWNED. It then
 * queues the swap from SpawningComponent to SpawnedComponent. Nothing spawns until SetContainer
 * has been called.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Engine.GeneralECS.Runtime.Common;
using System;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Rendering;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Oblelin.Engine.GeneralECS.Common
{
    public static class SpawnSystemEvents
    {
        /// <summary>
        /// Raised twice per spawn, once globally and once scoped to the entity, carrying the entity
        /// and its instance.
        /// </summary>
        public static EventBusEvent<(Entity, GameObject)> ENTITY_SPAWNED { get; } = new();
    }

    [UpdateBefore(typeof(CurrentZoneSystemGroup))]
    public class SpawnSystem : SystemBase
    {
        /// <summary>
        /// The parent of every spawned instance; while it is null, OnUpdate returns at once.
        /// </summary>
        private GameObject m_container;
        protected BeginSimulationEntityCommandBufferSystem m_beginSimulationEcbSystem;

        private EntityQuery m_zoneQuery;
        private EntityQuery m_spawnEntitiesQuery;

        /// <summary>
        /// Replacing the container destroys the old one, and with it any instances parented under
        /// it. Passing null stops spawning.
        /// </summary>
        public void SetContainer(GameObject container)
        {
            if (m_container != null)
            {
                UnityEngine.Object.Destroy(m_container);
            }

            m_container = container;
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            m_beginSimulationEcbSystem = World.GetOrCreateSystem<BeginSimulationEntityCommandBufferSystem>();

            m_zoneQuery = GetEntityQuery(
                ComponentType.ReadOnly<CurrentZoneComponent>(),
                ComponentType.ReadOnly<ZoneComponent>()
            );

            // With no entity matching both zone components, the system skips updates, so
            // GetSingletonEntity has at least one to find; it still throws if more than one
            // matches.
            RequireForUpdate(m_zoneQuery);

            // Excluding UnityInstanceComponent keeps entities that already have an instance from
            // spawning again.
            m_spawnEntitiesQuery = GetEntityQuery(
                ComponentType.ReadOnly<SpawnComponent>(),
                ComponentType.ReadOnly<ZoneComponent>(),
                ComponentType.ReadOnly<AssetReferenceComponent>(),
                ComponentType.Exclude<UnityInstanceComponent>()
            );
        }

        protected override void OnUpdate()
        {
            if (m_container == null) {
                return;
            }

            var zoneEntity = m_zoneQuery.GetSingletonEntity();
            var currentZone = EntityManager.GetSharedComponentData<ZoneComponent>(zoneEntity).Zone;
            
            // Only entities whose ZoneComponent equals the current zone's are considered; other
            // zones wait until they become current.
            m_spawnEntitiesQuery.SetSharedComponentFilter(new ZoneComponent() { Zone = currentZone });

            if (!m_spawnEntitiesQuery.IsEmpty)
            {
                // The loop works on a copied array because it adds and removes components, which
                // changes chunk layout mid-iteration.
                NativeArray<Entity> spawnEntities = m_spawnEntitiesQuery.ToEntityArray(Allocator.Temp);
                
                for (int i = 0; i < spawnEntities.Length; i++)
                {
                    var entity = spawnEntities[i];
                    AssetReferenceComponent asset = EntityManager.GetSharedComponentData<AssetReferenceComponent>(entity);

                    // The tag swap happens before the reference check, so an entity with a null
                    // reference or a failed instantiation stays in SpawningComponent and is never
                    // picked up again.
                    EntityManager.RemoveComponent<SpawnComponent>(entity);
                    EntityManager.AddComponent<SpawningComponent>(entity);

                    if (asset.Reference != null)
                    {
                        try
                        {
                            var pos = new Vector3();
                            var rot = Quaternion.identity;

                            // Without LocalToWorld, the instance is placed at the origin with
                            // identity rotation.
                            if (EntityManager.HasComponent<LocalToWorld>(entity))
                            {
                                LocalToWorld ltw = EntityManager.GetComponentData<LocalToWorld>(entity);
                                pos = ltw.Position;
                                rot = ltw.Rotation;
                            }

                            var operation = asset.Reference.InstantiateAsync(pos, rot, m_container.transform);

                            // A finished, non-failed operation is handled synchronously. A pending
                            // one (status None) gets the handler on Completed. A failed one gets
                            // no handler.
                            if (operation.IsDone && operation.Status != AsyncOperationStatus.Failed) {
                                CreateHandler(entity)(operation);
                            } else {
                                if (operation.Status == AsyncOperationStatus.None) {
                                    operation.Completed += CreateHandler(entity);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(string.Format("Can't instantiate {0}", asset.Reference.RuntimeKey));
                            Debug.LogException(e);
                        }
                    }
                }
                spawnEntities.Dispose();
            }
        }

        private Action<AsyncOperationHandle<GameObject>> CreateHandler(Entity entity) {
            return new Action<AsyncOperationHandle<GameObject>>((handle) => {
                // These commands play back when the begin-simulation buffer system next updates,
                // not immediately.
                EntityCommandBuffer ecb = m_beginSimulationEcbSystem.CreateCommandBuffer();

                GameObject go = handle.Result;

                // Injection runs before the instance and Transform components are added to the
                // entity.
                if (go.TryGetComponent<EntityInject>(out var entityInject)) {
                    entityInject.Inject(entity, EntityManager);
                }

                // As system-state data this survives entity destruction until
                // GameObjectCleanUpSystem destroys the instance.
                EntityManager.AddComponentObject(entity, new UnityInstanceComponent
                {
                    Instance = go
                });

                EntityManager.AddComponentObject(entity, handle.Result.transform);

                // Every IEntityRefHandler in the instance and its children is initialized with the
                // entity, then the pooled list is released.
                var pool = ListPool<IEntityRefHandler>.Get();
                go.GetComponentsInChildren(pool);

                foreach (IEntityRefHandler entityRefHandler in pool) {
                    entityRefHandler.Init(EntityManager, entity);
                }
                ListPool<IEntityRefHandler>.Release(pool);

                // The first dispatch reaches global listeners; the second reaches only listeners
                // registered for this entity.
                EventBus.Dispatch(SpawnSystemEvents.ENTITY_SPAWNED, (entity, go));
                EventBus
                    .WithContext(entity)
                    .Dispatch(SpawnSystemEvents.ENTITY_SPAWNED, (entity, go));

                ecb.RemoveComponent<SpawningComponent>(entity);
                ecb.AddComponent<SpawnedComponent>(entity);
            });
        }
    }
}
