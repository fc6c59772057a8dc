/*
 * Extension helpers over IStorage and item stacks. Predicate factories test an ItemStackInstance
 * by config id, level, rarity, type or equipment config class, and a combinator ANDs them
 * together. Bulk Has, CanAdd and Remove wrappers loop over the storage's single-item calls, and
 * quantity checks go through storage.GetQuantity with a predicate. Move helpers confirm that the
 * source holds the items and the target can take them before removing and adding.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using System;
using System.Collections.Generic;

namespace Oblelin.Game.Storage
{
    public static class StorageExtension
    {
        public static readonly int DEFAULT_BASE_CAPACITY = 50;
        public static readonly int INFINITE_CAPACITY = -1;

        #region predicate

        /// <summary>
        /// Declared on ConfigId so callers can write id.IfItemConfigIdMatch(); the returned closure
        /// captures the id.
        /// </summary>
        public static Predicate<ItemStackInstance> IfItemConfigIdMatch(this ConfigId configId)
        {
            return itemInstance => itemInstance.ItemConfigId == configId;
        }

        public static Predicate<ItemStackInstance> IfLevelMatch(int level)
        {
            return itemInstance => itemInstance.CurrentLevel == level;
        }

        public static Predicate<ItemStackInstance> IfItemRarityMatch(ItemRarity itemRarity)
        {
            return itemInstance => itemInstance.Rarity == itemRarity;
        }

        /// <summary>
        /// All three of id, rarity and level must match; the Has and GetQuantity overloads below
        /// ignore rarity.
        /// </summary>
        public static Predicate<ItemStackInstance> IfMatch(ItemQuantity itemQuantity)
        {
            return itemInstance => itemInstance.ItemConfigId == itemQuantity.ItemID
                && itemInstance.Rarity == itemQuantity.Rarity
                && itemInstance.CurrentLevel == itemQuantity.Level;
        }

        public static Predicate<ItemStackInstance> IfItemTypeMatch(ItemType itemType)
        {
            return itemInstance => itemInstance.Config.ItemType == itemType;
        }

        public static Predicate<ItemStackInstance> IfItemTypeInMask(ItemTypeMask itemTypeMask)
        {
            return itemInstance => itemTypeMask.Has(itemInstance.Config.ItemType);
        }

        /// <summary>
        /// Matches only equipment items whose config is an EquipmentItemConfig. The runtime type of
        /// its EquipmentConfig must equal the given type or derive from it; IsSubclassOf alone
        /// would exclude the type itself, hence the equality check.
        /// </summary>
        public static Predicate<ItemStackInstance> IfEquipmentIsType(Type equipmentConfigType)
        {
            return (itemInstance) =>
            {
                if (itemInstance.Config.ItemType == ItemType.Equipment && itemInstance.Config is EquipmentItemConfig equipmentItemConfig)
                {
                    var type = equipmentItemConfig.EquipmentConfig.GetType();
                    return type == equipmentConfigType || type.IsSubclassOf(equipmentConfigType);
                }
                return false;
            };
        }

        /// <summary>
        /// True when RecyclerHelper allows the id and, if a disassembly config exists, the stack
        /// holds at least the first result item's quantity. For example, a stack of 3 against a
        /// required 5 gives false. Without a disassembly config the first answer stands.
        /// </summary>
        public static bool IsItemRecyclable(this ItemStackInstance itemInstance)
        {
            var itemQuantity = itemInstance.QuantityData;
            bool isRecyclable = RecyclerHelper.CanItemBeRecycled(itemQuantity.ItemID);
            if (isRecyclable && RecyclerHelper.TryGetDisassembledConfig(itemQuantity.ItemID, out var disassembleItem))
            {
                isRecyclable = disassembleItem.FirstResultItem.Quantity <= itemQuantity.Quantity;
            }
            return isRecyclable;
        }

        /// <summary>
        /// Logical AND that stops at the first failing predicate; an empty list matches every item.
        /// The list is captured by reference, so later changes to it alter the filter.
        /// </summary>
        public static Predicate<ItemStackInstance> CreateItemInstanceFilter(IReadOnlyList<Predicate<ItemStackInstance>> array)
        {
            return ItemInstance =>
            {
                for (int i = 0; i < array.Count; i++)
                {
                    if (!array[i](ItemInstance))
                    {
                        return false;
                    }
                }
                return true;
            };
        }

        #endregion

        #region StoreUnit

        /// <summary>
        /// Counts every stack with this id, whatever its level or rarity.
        /// </summary>
        public static int GetQuantity(this IStorage storage, ConfigId itemId)
        {
            return storage.GetQuantity(IfItemConfigIdMatch(itemId));
        }

        /// <summary>
        /// Matches id and level but not rarity; the non-short-circuit &amp; evaluates both
        /// comparisons and gives the same result as &amp;&amp;.
        /// </summary>
        public static int GetQuantity(this IStorage storage, ItemQuantity check)
        {
            return storage.GetQuantity(stackInstance => stackInstance.ItemConfigId == check.ItemID & stackInstance.CurrentLevel == check.Level);
        }

        /// <summary>
        /// Each entry is checked on its own, so totals are not summed: two entries of 5 for the
        /// same item both pass with 5 in stock. An empty sequence gives true.
        /// </summary>
        public static bool Has(this IStorage storage, IEnumerable<ItemQuantity> items)
        {
            foreach (var item in items)
            {
                if (!storage.Has(item))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool Has(this IStorage storage, IReadOnlyDictionary<ConfigId, int> items)
        {
            foreach (var item in items)
            {
                if (!storage.Has(new ItemQuantity(item.Key, item.Value)))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool Has(this IStorage storage, ConfigId itemConfigId)
        {
            return storage.Has(IfItemConfigIdMatch(itemConfigId));
        }

        /// <summary>
        /// Compares the total of all stacks with a matching id and level against the required
        /// quantity; rarity is ignored.
        /// </summary>
        public static bool Has(this IStorage storage, ItemQuantity itemQuantity)
        {
            return storage.GetQuantity(itemInstance => itemInstance.ItemConfigId == itemQuantity.ItemID
                                                       & itemInstance.CurrentLevel == itemQuantity.Level) >= itemQuantity.Quantity;
        }

        /// <summary>
        /// Checks each item separately rather than the combined load, and stops at the first
        /// refusal.
        /// </summary>
        public static bool CanAdd(this IStorage storage, IEnumerable<ItemQuantity> items)
        {
            foreach (var item in items)
            {
                if (!storage.CanAdd(item))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool CanAdd(this IStorage storage, IEnumerable<ItemStackInstance> items)
        {
            foreach (var item in items)
            {
                if (!storage.CanAdd(item))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Performs no Has check itself; TryMoveItems checks before calling the single-item Remove.
        /// </summary>
        public static void Remove(this IStorage storage, IEnumerable<ItemQuantity> items)
        {
            foreach (var item in items)
            {
                storage.Remove(item);
            }
        }

        public static void Remove(this IStorage storage, IReadOnlyDictionary<ConfigId, int> items)
        {
            foreach (var item in items)
            {
                storage.Remove(new ItemQuantity(item.Key, item.Value));
            }
        }

        #endregion

        #region utility function

        /// <summary>
        /// Ceiling division of quantity by DefaultStackSize: 120 with a stack size of 50 gives 2
        /// plus remainder 20, so 3; 100 gives exactly 2; 0 gives 0. A stack size of 0 throws
        /// DivideByZeroException.
        /// </summary>
        public static int CalculateStackCount(this ItemQuantity itemQuantity)
        {
            int itemQuantityCount = itemQuantity.Quantity;
            int maxStackSize = itemQuantity.Config.DefaultStackSize;
            int stackCount = itemQuantityCount / maxStackSize;
            stackCount = itemQuantityCount % maxStackSize == 0 ? stackCount : stackCount + 1;
            return stackCount;
        }


        public static int CalculateStackCount(this ItemStackInstance itemInstance)
        {
            int itemQuantityCount = itemInstance.Quantity;
            int maxStackSize = itemInstance.Config.DefaultStackSize;
            int stackCount = itemQuantityCount / maxStackSize;
            stackCount = itemQuantityCount % maxStackSize == 0 ? stackCount : stackCount + 1;
            return stackCount;
        }

        /// <summary>
        /// Removes from the source before adding to the target; nothing changes unless both checks
        /// pass.
        /// </summary>
        public static bool TryMoveItem(this IStorage from, IStorage to, ItemQuantity item)
        {
            bool result = from.Has(item) && to.CanAdd(item);
            if (result)
            {
                from.Remove(item);
                to.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Moves the instance itself by InstanceID, so the target receives the same stack object
        /// rather than a rebuilt quantity.
        /// </summary>
        public static bool TryMoveItemStack(this IStorage from, IStorage to, ItemStackInstance itemStack)
        {
            if (from.Has(itemStack.InstanceID) && to.CanAdd(itemStack))
            {
                from.RemoveInstance(itemStack.InstanceID);
                to.AddInstance(itemStack);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the whole set before moving anything, so a partial move cannot start. The
        /// sequence is enumerated up to three times, so a lazily built one is re-evaluated each
        /// time.
        /// </summary>
        public static bool TryMoveItems(this IStorage from, IStorage to, IEnumerable<ItemQuantity> items)
        {
            bool result = from.Has(items);
            result = result && to.CanAdd(items);
            if (result)
            {
                foreach (var item in items)
                {
                    from.Remove(item);
                    to.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Yields one entry per stack, so an item split across several stacks appears several
        /// times.
        /// </summary>
        public static List<ItemQuantity> GetAllItemCopy(this IStorage storage)
        {
            var itemInstances = storage.GetAllItems();
            var itemQuantities = new List<ItemQuantity>(itemInstances.Count);
            for (int i = 0; i < itemInstances.Count; i++)
            {
                itemQuantities.Add(itemInstances[i].QuantityData);
            }
            return itemQuantities;
        }

        /// <summary>
        /// Capacity is reserved for every stack even when the predicate keeps only a few.
        /// </summary>
        public static List<ItemQuantity> GetAllItemCopy(this IStorage storage, Predicate<ItemStackInstance> predicate)
        {
            var itemInstances = storage.GetAllItems();
            var itemQuantities = new List<ItemQuantity>(itemInstances.Count);
            for (int i = 0; i < itemInstances.Count; i++)
            {
                if (predicate(itemInstances[i]))
                {
                    itemQuantities.Add(itemInstances[i].QuantityData);
                }
            }
            return itemQuantities;
        }

        #endregion

    }
}
