/*
 * Buffer element holding one preferred food's config id, with the ItemConfig looked up from the
 * object database on each read.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;

using Unity.Entities;
public struct FoodPreferenceComponent : IBufferElementData
{
     public ConfigId ItemId;
     public ItemConfig Item => SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<ItemConfig>(ItemId);
}
