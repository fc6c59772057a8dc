using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.Storage
{
    /// <summary>
    /// Adds a capacity entity's bonus to the warehouse once, when its StorageCapacityComponent chunk
    /// is first flagged as changed.
    /// </summary>
    public class StorageCapacityIncreaseSystem : MainThreadSystemBase
    {
        private readonly HashSet<Entity> m_countedEntities = new HashSet<Entity>();

        protected override void OnUpdate()
        {
            // The change filter works per chunk, so entities already counted are skipped when
            // their chunk is flagged again.
            var countedEntities = m_countedEntities;
            Entities.WithChangeFilter<StorageCapacityComponent>().WithoutBurst().WithStructuralChanges().
            ForEach(
                 (Entity entity, in StorageCapacityComponent capacityComponent) =>
                 {
                     if (!countedEntities.Add(entity))
                     {
                         return;
                     }
                     IStorage storage = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);
                     var extraCapacity = storage.ExtraCapacity;

                     storage.ExtraCapacity = extraCapacity + capacityComponent.Capacity;

                     // Update Shop capacity
                     IStorage shopStorage = Singleton<InventorySystem>.Instance.GetStorage(StorageType.ShopInventory);
                     // Recomputed from the warehouse total rather than incremented, so the shop
                     // stays at half the warehouse extra.
                     shopStorage.ExtraCapacity = storage.ExtraCapacity / 2;
                 }
             ).Run();
        }
    }
}
