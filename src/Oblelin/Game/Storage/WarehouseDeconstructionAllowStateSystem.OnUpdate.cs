#nullable enable
using Unity.Entities;

namespace Oblelin.Game.Storage
{
    public partial class WarehouseDeconstructionAllowStateSystem
    {
        /// <summary>
        /// The gap is the warehouse's free room: a storage may be torn down only if everything it
        /// holds room for fits in what is still free. The request is consumed once handled.
        /// </summary>
        protected override void OnUpdate()
        {
            var warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            DetectDeconstruction(warehouse.MaxCapacity - warehouse.UsedCapacity);
            EntityManager.RemoveComponent<WarehouseDeconstructionStateUpdateRequest>(m_warehouseDeconstructionAllowChecker);
        }
    }
}
