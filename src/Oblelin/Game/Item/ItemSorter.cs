/*
 * Defines comparers that order items. StorageItemDefaultSorter adapts an ItemQuantity comparer to
 * ItemStackInstance through QuantityData. ItemComparerCombined chains per-key comparers (type,
 * rarity, level, name, quantity) and returns the first non-zero result, with each key following
 * its Ascend or Descend option. ItemQuantityCompare is a separate comparer with a fixed key order.
 * For two equipment items, the type comparer orders by the slot EquipmentAssignSystem reports for
 * each config.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.UI;
using Oblelin.Game.Equipment;
using UnityEngine;

namespace Oblelin.Game.Item
{
    /// <summary>
    /// Compares stacks only through their QuantityData, so any ItemQuantity comparer can order
    /// storage stacks.
    /// </summary>
    public class StorageItemDefaultSorter :IComparer<ItemStackInstance>
    {
        private IComparer<ItemQuantity> m_subComparer;

        public StorageItemDefaultSorter(IComparer<ItemQuantity> subComparer)
        {
            m_subComparer = subComparer;
        }

        public int Compare(ItemStackInstance x, ItemStackInstance y)
        {
            return m_subComparer.Compare(x.QuantityData, y.QuantityData);
        }

        /// <summary>
        /// Key order: type ascending, rarity ascending, level descending, name ascending, quantity
        /// descending; each later key only breaks ties left by the earlier ones.
        /// </summary>
        public static readonly StorageItemDefaultSorter DefaultSorter = new StorageItemDefaultSorter(
            new ItemComparerCombined(new[]
            {
                new ItemCompareOptionPack(ItemCompareOption.ItemType, true),
                new ItemCompareOptionPack(ItemCompareOption.Rarity, true),
                new ItemCompareOptionPack(ItemCompareOption.Level, false),
                new ItemCompareOptionPack(ItemCompareOption.Name, true),
                new ItemCompareOptionPack(ItemCompareOption.Quantity, false)
            }));

        /// <summary>
        /// Treats every pair as equal, so sorting with it imposes no order.
        /// </summary>
        public static readonly StorageItemDefaultSorter EmptySorter = new StorageItemDefaultSorter(new EmptyItemComparer());
    }

    public class ItemQuantityCompare : IComparer<ItemQuantity>
    {
        /// <summary>
        /// Items without a config sort after those with one. The order then goes type ascending by
        /// enum value, culture-sensitive English name, then higher rarity, level and quantity
        /// first; for example, level 5 precedes level 3.
        /// </summary>
        public int Compare(ItemQuantity x, ItemQuantity y)
        {
            var xIs = x.Config;
            var yIs = y.Config;
            if (xIs == null)
                return yIs == null ? 0 : 1;
            if (yIs == null)
                return -1;
            // sort by type
            if (xIs.ItemType != yIs.ItemType)
            {
                // Equal types were handled above, so >= acts as > here.
                if ((int)xIs.ItemType >= (int)yIs.ItemType)
                    return 1;
                return -1;
            }

            // sort by name
            var xItemName = x.Config.ItemGeneralInfo.Name.GetEnglishString();
            var yItemName = y.Config.ItemGeneralInfo.Name.GetEnglishString();
            if (xItemName != yItemName)
                return string.Compare(xItemName, yItemName);

            // sort by rarity
            if (x.Rarity != y.Rarity)
            {
                if (x.Rarity <= y.Rarity)
                    return 1;
                return -1;
            }

            // sort by level
            if (x.Level != y.Level)
            {
                if (x.Level <= y.Level)
                    return 1;
                return -1;
            }

            // sort by quantity
            if (x.Quantity != y.Quantity)
            {
                if (x.Quantity <= y.Quantity)
                    return 1;
                return -1;
            }

            return 0;
        }
    }

    public abstract class ItemComparerBase : IComparer<ItemQuantity>
    {
        public int Compare(ItemQuantity x, ItemQuantity y)
        {
            // Template method: the public IComparer entry point forwards to the subclass's
            // CompareItem.
            return CompareItem(x, y);
        }

        protected abstract int CompareItem(ItemQuantity x, ItemQuantity y);
    }

    [Serializable]
    public struct ItemCompareOptionPack
    {
        public ItemCompareOption    Main;
        public ItemCompareSubOption Sub;

        public ItemCompareOptionPack(ItemCompareOption main, ItemCompareSubOption sub)
        {
            Main = main;
            Sub  = sub;
        }

        public ItemCompareOptionPack(ItemCompareOption main, bool isAscend)
        {
            Main = main;
            // Convenience overload that maps a bool to Ascend or Descend.
            Sub  = isAscend ? ItemCompareSubOption.Ascend : ItemCompareSubOption.Descend;
        }
    }

    public abstract class ItemComparerSub : ItemComparerBase
    {
        public abstract ItemCompareOption SortOptionType { get; }

        public ItemCompareSubOption SubOption { get; set; }

        /// <summary>
        /// Any SubOption other than Ascend is treated as descending.
        /// </summary>
        public bool IsAscend => SubOption == ItemCompareSubOption.Ascend;
    }

    public class ItemLevelComparer : ItemComparerSub
    {
        public override ItemCompareOption SortOptionType => ItemCompareOption.Level;

        protected override int CompareItem(ItemQuantity x, ItemQuantity y)
        {
            if (x.Level == y.Level)
                return 0;
            // In ascending order the lower level comes first; descending negates the sign.
            var comparison = x.Level > y.Level ? 1 : -1;
            if (!IsAscend)
                return -comparison;
            return comparison;
        }
    }

    public class ItemRarityComparer : ItemComparerSub
    {
        public override ItemCompareOption SortOptionType => ItemCompareOption.Rarity;

        protected override int CompareItem(ItemQuantity x, ItemQuantity y)
        {
            if (x.Rarity == y.Rarity)
                return 0;
            var comparison = x.Rarity > y.Rarity ? 1 : -1;
            if (!IsAscend)
                return -comparison;
            return comparison;
        }
    }

    public class ItemNameComparer : ItemComparerSub
    {
        public override ItemCompareOption SortOptionType => ItemCompareOption.Name;

        protected override int CompareItem(ItemQuantity x, ItemQuantity y)
        {
            var xName = x.Config.ItemGeneralInfo.Name.GetEnglishString();
            var yName = y.Config.ItemGeneralInfo.Name.GetEnglishString();

            // Uses the English strings, so the order does not change with the current UI language;
            // equal names give 0.
            var comparison = string.Compare(xName, yName);
            if (!IsAscend)
                return -comparison;
            return comparison;
        }
    }

    public class ItemTypeComparer : ItemComparerSub
    {
        public override ItemCompareOption SortOptionType => ItemCompareOption.ItemType;

        protected override int CompareItem(ItemQuantity x, ItemQuantity y)
        {
            // Two equipment items are ordered by the slot each config maps to, in ascending slot
            // order whatever IsAscend says. The Try results are not checked, so the out values are
            // used as returned. A mix of equipment and non-equipment falls through to the ItemType
            // comparison.
            if (x.IsEquipment && y.IsEquipment)
            {
                var xEq = x.Config as EquipmentItemConfig;
                var yEq = y.Config as EquipmentItemConfig;
                // 获取当前装备枚举
                EquipmentAssignSystem.Instance.TryGetRelatedSlotForEquipmentConfig(xEq, out var xSlot);
                EquipmentAssignSystem.Instance.TryGetRelatedSlotForEquipmentConfig(yEq, out var yEqSlot);

                if (xSlot < yEqSlot)
                    return -1;
                if (xSlot > yEqSlot)
                    return 1;
                return 0;
            }
            
            // Orders by ItemType enum value, negated for descending.
            var comparison = x.Config.ItemType < y.Config.ItemType ? -1 :
                x.Config.ItemType > y.Config.ItemType ? 1 :
                0;
            if (!IsAscend)
                return -comparison;
            return comparison;
        }
    }

    public class ItemQuantityComparer : ItemComparerSub
    {
        public override ItemCompareOption SortOptionType => ItemCompareOption.Quantity;

        protected override int CompareItem(ItemQuantity x, ItemQuantity y)
        {
            // Ascending puts smaller stacks first; equal quantities return 0 so later keys decide.
            var comparison = x.Quantity < y.Quantity ? -1 :
                x.Quantity > y.Quantity ? 1 :
                0;
            if (!IsAscend)
                return -comparison;
            return comparison;
        }
    }

    public class ItemComparerCombined : ItemComparerBase
    {
        /// <summary>
        /// Both constructors replace this initial list with one sized to their options array.
        /// </summary>
        private List<IComparer<ItemQuantity>> m_comparerList = new(8);

        /// <summary>
        /// This overload builds comparers only for Rarity, Level and Name; other options are
        /// skipped. subOptions[i] is matched to options[i] by position, and a missing entry leaves
        /// SubOption at its default.
        /// </summary>
        public ItemComparerCombined(ItemCompareOption[] options, ItemCompareSubOption[] subOptions)
        {
            var optLen = options.Length;
            m_comparerList = new List<IComparer<ItemQuantity>>(optLen);
            for (var i = 0; i < optLen; i++)
            {
                var option = options[i];
                ItemComparerSub itemComparerSub;
                switch (option)
                {
                    case ItemCompareOption.Rarity:
                        itemComparerSub = new ItemRarityComparer();
                        break;
                    case ItemCompareOption.Level:
                        itemComparerSub = new ItemLevelComparer();
                        break;
                    case ItemCompareOption.Name:
                        itemComparerSub = new ItemNameComparer();
                        break;
                    default:
                        continue;
                }

                if (i < subOptions.Length)
                    itemComparerSub.SubOption = subOptions[i];

                m_comparerList.Add(itemComparerSub);
            }
        }

        /// <summary>
        /// This overload handles all five keys and takes the direction from each pack; unknown
        /// options are skipped.
        /// </summary>
        public ItemComparerCombined(ItemCompareOptionPack[] options)
        {
            var optLen = options.Length;
            m_comparerList = new List<IComparer<ItemQuantity>>(optLen);
            for (var i = 0; i < optLen; i++)
            {
                var option = options[i].Main;
                ItemComparerSub itemComparerSub;
                switch (option)
                {
                    case ItemCompareOption.Rarity:
                        itemComparerSub = new ItemRarityComparer();
                        break;
                    case ItemCompareOption.Level:
                        itemComparerSub = new ItemLevelComparer();
                        break;
                    case ItemCompareOption.Name:
                        itemComparerSub = new ItemNameComparer();
                        break;
                    case ItemCompareOption.ItemType:
                        itemComparerSub = new ItemTypeComparer();
                        break;
                    case ItemCompareOption.Quantity:
                        itemComparerSub = new ItemQuantityComparer();
                        break;
                    default:
                        continue;
                }

                itemComparerSub.SubOption = options[i].Sub;
                m_comparerList.Add(itemComparerSub);
            }
        }

        /// <summary>
        /// Returns the first non-zero result in list order; for example, equal types with different
        /// rarities are decided by rarity. An empty list makes every pair equal.
        /// </summary>
        protected override int CompareItem(ItemQuantity x, ItemQuantity y)
        {
            var count = m_comparerList.Count;
            var retValue = 0;
            for (var i = 0; i < count; i++)
                if ((retValue = m_comparerList[i].Compare(x, y)) != 0)
                    return retValue;
            return 0;
        }
    }


    public class EmptyItemComparer : IComparer<ItemQuantity>
    {
        public int Compare(ItemQuantity x, ItemQuantity y)
        {
            // Always reports equality; it backs EmptySorter.
            return 0;
        }
    }
}
