/*
 * Buffer element for one purchase: visitor and aura entities, the item with its quantity, and
 * selling price; internal, so visible only inside its assembly.
 */
using Oblelin.Game.Item;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Game.BaseCamp;

internal struct PurchaseResult : IBufferElementData
{
	public Entity Visitor;
	public Entity Aura;
	public ItemQuantityBlittable Item;
	public int SellingPrice;
}
