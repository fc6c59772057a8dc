/*
 * A serializable record of an item with an amount range and prices. It holds the item's id, rarity
 * and level, a current amount with minimum and maximum bounds, and an original and current unit
 * price. Config is fetched from the object database on each access. ExtractItemQuantity rebuilds
 * an ItemQuantity from the id, current amount and level, leaving out bounds, prices and rarity.
 */
using System;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.Database;

namespace Oblelin.Game.Item
{
    [Serializable]
    public struct ItemQuantityRange
    {
        public int MinAmount;
        public int MaxAmount;
        public int CurrentAmount;
        public int OriginalUnitPrice;
        public int CurrentUnitPrice;
        public ConfigId ItemConfigId;
        public ItemConfig Config => SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<ItemConfig>(ItemConfigId);
        public ItemRarity ItemRarity;
        public int CurrentLevel;

        public ItemQuantityRange(
            ItemQuantity item,
            int min, 
            int max,
            int originalPrice,
            int unitPrice)
        {
            ItemConfigId = item.ItemID;
            CurrentAmount = item.Quantity;
            // Reading Rarity resolves the item's config; a missing config is stored as Poor.
            ItemRarity = item.Rarity;
            CurrentLevel = item.Level;
            MinAmount = min;
            MaxAmount = max;
            OriginalUnitPrice = originalPrice;
            CurrentUnitPrice = unitPrice;
        }

        public ItemQuantityRange(
            ConfigId itemConfigId,
            ItemRarity itemRarity,
            int level,
            int current,
            int min,
            int max,
            int originalPrice,
            int unitPrice)
        {
            ItemConfigId = itemConfigId;
            CurrentAmount = current;
            ItemRarity = itemRarity;
            CurrentLevel = level;
            MinAmount = min;
            MaxAmount = max;
            OriginalUnitPrice = originalPrice;
            CurrentUnitPrice = unitPrice;
        }

        public ItemQuantity ExtractItemQuantity()
        {
            return new ItemQuantity(ItemConfigId, CurrentAmount, CurrentLevel);
        }
    }
}
