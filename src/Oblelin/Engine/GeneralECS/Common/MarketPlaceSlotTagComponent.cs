using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Marks a market place slot a merchant can be assigned to.
    /// </summary>
    public struct MarketPlaceSlotTagComponent : IConfigComponentData
    {
    }
}
