/*
 * Tracks whether non-HQ storage buildings may be deconstructed. Capacity changes and item
 * additions or removals in the warehouse mark a private entity with an update request. Because the
 * system needs that request as a singleton, it only updates while one is pending.
 * DetectDeconstruction then sets each storage's UndestructibleTagComponent by comparing its
 * capacity with the given gap. The world does not create this system automatically; it has to be
 * added explicitly.
 */
#nullable enable
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Unity.Collections;
using Unity.Entities;
using Unity.Profiling;

namespace Oblelin.Game.Storage
{
    [DisableAutoCreation]
    public partial class WarehouseDeconstructionAllowStateSystem : MainThreadSystemBase
    {
        /// <summary>
        /// A bare entity whose only job is to carry the update request component.
        /// </summary>
        private Entity m_warehouseDeconstructionAllowChecker;

        protected override void OnCreate()
        {
            base.OnCreate();

            EventBus.AddListener<CapacityChangeData>(StorageEvents.WAREHOUSE_CAPACITY_CHANGED, OnWarehouseCapacityChanged);
            EventBus.AddListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_ADDED, OnWarehouseItemChanged);
            EventBus.AddListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_REMOVED, OnWarehouseItemChanged);
            m_warehouseDeconstructionAllowChecker = EntityManager.CreateEntity();
            // Without a pending request the system does not update, so the checks run only after a
            // relevant warehouse change.
            RequireSingletonForUpdate<WarehouseDeconstructionStateUpdateRequest>();
        }

        protected override void OnDestroy()
        {
            EventBus.RemoveListener<CapacityChangeData>(StorageEvents.WAREHOUSE_CAPACITY_CHANGED, OnWarehouseCapacityChanged);
            EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_ADDED, OnWarehouseItemChanged);
            EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_REMOVED, OnWarehouseItemChanged);
            // The holder entity is destroyed together with the system so that no stale request
            // stays behind.
            EntityManager.DestroyEntity(m_warehouseDeconstructionAllowChecker);

            base.OnDestroy();
        }

        private void OnWarehouseCapacityChanged(CapacityChangeData eventData)
        {
            // The guard means several changes arriving before the next update collapse into a
            // single request.
            if (!EntityManager.HasComponent<WarehouseDeconstructionStateUpdateRequest>(m_warehouseDeconstructionAllowChecker))
            {
                EntityManager.AddComponent<WarehouseDeconstructionStateUpdateRequest>(m_warehouseDeconstructionAllowChecker);
            }

        }

        private void OnWarehouseItemChanged(StorageItemChangeData eventData)
        {
            if (!EntityManager.HasComponent<WarehouseDeconstructionStateUpdateRequest>(m_warehouseDeconstructionAllowChecker))
            {
                EntityManager.AddComponent<WarehouseDeconstructionStateUpdateRequest>(m_warehouseDeconstructionAllowChecker);
            }
        }

        /// <summary>
        /// A capacity at or below gap removes the tag, and a capacity above gap adds it. For
        /// example, with a gap of 50, a capacity of 40 allows deconstruction and a capacity of 60
        /// blocks it. HQ buildings are excluded.
        /// </summary>
        private void DetectDeconstruction(int gap)
        {
            Entities
                .ForEach((Entity storageEntity, in StorageCapacityComponent capacityComponent) =>
                {
                    if (capacityComponent.Capacity <= gap)
                    {
                        if (EntityManager.HasComponent<UndestructibleTagComponent>(storageEntity))
                        {
                            EntityManager.RemoveComponent<UndestructibleTagComponent>(storageEntity);
                        }
                    }

                    if (capacityComponent.Capacity > gap)
                    {
                        if (!EntityManager.HasComponent<UndestructibleTagComponent>(storageEntity))
                        {
                            EntityManager.AddComponent<UndestructibleTagComponent>(storageEntity);
                        }
                    }
                    
                }).WithNone<HQBuildingComponent>().WithStructuralChanges().Run();
        }
    }
}
