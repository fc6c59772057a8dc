/*
 * Buffer element for one purchase: cantina and visitor entities, the item with its quantity, the
 * selling price and a happiness value.
 */
using Oblelin.Game.Item;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.Cantina;

public struct EndOfDayCantinaPurchaseData : IBufferElementData
{
    public Entity Cantina;
    public Entity Visitor;
    public ItemQuantityBlittable Item;
    public int SellingPrice;
    public int Happiness;
}
