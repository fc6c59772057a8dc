/*
 * Buffer element for one purchase: building and visitor entities, the item with its quantity, and
 * the selling price.
 */
using Oblelin.Game.Item;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct EndOfDayPurchaseResult : IBufferElementData
{
	public Entity Building;
	public Entity Visitor;
	public ItemQuantityBlittable Item;
	public int SellingPrice;
}
