/*
 * Takes back the warehouse bonus of each entity that still has a StorageCapacityComponent but no
 * BuildingComponent. It drops that component so the bonus is subtracted only once, and it sets
 * shop extra capacity to half of the warehouse's.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Game.Storage
{
    public class StorageCapacityDecreaseSystem : MainThreadSystemBase
    {
        protected override void OnUpdate()
        {
            // The removal is queued in this buffer because structural changes cannot be made
            // inside the iteration; the buffer is played back and disposed after Run.
            EntityCommandBuffer ecb = new EntityCommandBuffer(Allocator.TempJob);
            Entities.WithNone<BuildingComponent>().WithoutBurst().
            ForEach(
                (Entity entity, in StorageCapacityComponent capacityComponent) =>
                {
                    IStorage storage = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);
                    var extraCapacity = storage.ExtraCapacity;

                    storage.ExtraCapacity = extraCapacity - capacityComponent.Capacity;
                    ecb.RemoveComponent<StorageCapacityComponent>(entity);

                    // Update Shop capacity
                    IStorage shopStorage = Singleton<InventorySystem>.Instance.GetStorage(StorageType.ShopInventory);
                    // Integer halving: a warehouse extra capacity of 25 gives the shop 12.
                    shopStorage.ExtraCapacity = storage.ExtraCapacity / 2;
                }
            ).Run();
            ecb.Playback(EntityManager);
            ecb.Dispose();
        }

    }
}
