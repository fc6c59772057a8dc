using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Marks a merchant that waits for a market place slot.
    /// </summary>
    public struct MerchantNeedSlotTagComponent : IComponentData
    {
    }
}
