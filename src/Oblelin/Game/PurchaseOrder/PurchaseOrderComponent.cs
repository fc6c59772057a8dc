using Unity.Entities;

namespace Oblelin.Game.PurchaseOrder
{
    /// <summary>
    /// A visitor's or merchant's delivery order: PurchaseOrderID indexes the configured order list.
    /// </summary>
    public struct PurchaseOrderComponent : IComponentData
    {
        public int PurchaseOrderID;
        public bool IsMerchant;
    }
}
