using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.Storage
{
    /// <summary>
    /// Adds a capacity entity's bonus to the warehouse whenever its StorageCapacityComponent chunk
    /// is flagged as changed.
    /// </summary>
    public class StorageCapacityIncreaseSystem : MainThreadSystemBase
    {
        protected override void OnUpdate()
        {
            // The change filter works per chunk, so any write to the component, or a changed chunk
            // neighbour, adds its capacity again.
            Entities.WithChangeFilter<StorageCapacityComponent>().WithoutBurst().WithStructuralChanges().
            ForEach(
                 (Entity entity, in StorageCapacityComponent capacityComponent) =>
                 {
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
