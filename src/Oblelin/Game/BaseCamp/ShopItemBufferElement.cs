/*
 * Buffer element pairing an item ConfigId with an unsigned 64-bit quantity.
 */
using Oblelin.Engine.Database;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct ShopItemBufferElement : IBufferElementData
{
    public ConfigId Value;
    public ulong Quantity;
}
