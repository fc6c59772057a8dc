using Oblelin.Game.Item;
using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// One entry of a merchant's sell list.
    /// </summary>
    public struct SellItemComponent : IBufferElementData
    {
        public ItemQuantityRange Item;
    }
}
