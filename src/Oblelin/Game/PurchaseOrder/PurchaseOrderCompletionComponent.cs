using Unity.Entities;

namespace Oblelin.Game.PurchaseOrder
{
    /// <summary>
    /// Marks a visitor whose delivery order has been completed.
    /// </summary>
    public struct PurchaseOrderCompletionComponent : IComponentData
    {
    }
}
