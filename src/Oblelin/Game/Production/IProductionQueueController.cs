/*
 * Controls one production module's queue: it checks and adds productions or recycles, changes
 * counts, cancels and boosts entries, and refreshes data. An entry can be addressed by its queue
 * index or by its ProductionDataPack, with paired overloads for cancel, boost check and boost.
 */
using System.Collections.Generic;
using Unity.Entities;
using Oblelin.Game.Storage;
using Oblelin.Game.Item;

namespace Oblelin.Game.Production
{
    public interface IProductionQueueController
    {
        public IReadOnlyList<ProductionDataPack> QueuedProduction { get; }

        public int QueuedProductionCount { get; }

        public Entity ProductionModuleEntity { get; }
        public Entity ParentBuildingEntity { get; }

        /// <summary>
        /// Input and output storage default to the Warehouse here and in both add methods.
        /// </summary>
        public bool CanAddProduction(ProductionConfig productionConfig,
            int amount, StorageType inputStorage = StorageType.Warehouse, StorageType outStorage = StorageType.Warehouse);

        public void AddProduction(ProductionConfig productionConfig, StorageType inputStorage = StorageType.Warehouse,
            StorageType outStorage = StorageType.Warehouse);

        public bool AddRecycle(ItemQuantity inputItem, StorageType inputStorage = StorageType.Warehouse,
            StorageType outStorage = StorageType.Warehouse);

        /// <summary>
        /// The amount is unsigned, so callers cannot pass a negative count.
        /// </summary>
        public void UpdateProductionCount(int index, uint amount);

        public void RefreshProductionData();

        public void CancelProduction(int index);

        /// <summary>
        /// Return true if this entry can boost.
        /// </summary>
        public bool CanBoostProduction(int index);

        public void SmartBoostProduction(int index);

        public void CancelProduction(ProductionDataPack data);
        public bool CanBoostProduction(ProductionDataPack data);
        public void SmartBoostProduction(ProductionDataPack data);
    }
}
