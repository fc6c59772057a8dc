/*
 * Provides item helpers: a save snapshot of a stack instance, bitmask helpers that map each
 * ItemType to one bit, and static routines that merge, subtract, count and convert item quantity
 * lists keyed by ConfigId. The sorting helpers first build TempComparePack entries that record
 * each element's original index. They quicksort those packs, then copy the original objects back
 * into the requested range in sorted order. The name helpers strip a leading "T" plus digit prefix
 * and compare names while skipping inner spaces. Whether an equipment stack is in use is read from
 * the EquipmentAssignSystem singleton's assignment map.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.UI;
using Oblelin.Game.Equipment;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using I2.Loc;
using JetBrains.Annotations;
using UnityEngine;

namespace Oblelin.Game.Item
{
    /// <summary>
    /// Flat copy of the five persisted fields of an ItemStackInstance, read once when the
    /// constructor runs.
    /// </summary>
    public struct ItemStackInstanceSave
    {
        public ItemInstanceID InstanceID;
        public ConfigId ItemConfigId;
        public int Quantity;
        public ItemRarity Rarity;
        public int CurrentLevel;

        public ItemStackInstanceSave(ItemStackInstance itemStackInstance)
        {
            InstanceID = itemStackInstance.InstanceID;
            ItemConfigId = itemStackInstance.ItemConfigId;
            Quantity = itemStackInstance.Quantity;
            Rarity = itemStackInstance.Rarity;
            CurrentLevel = itemStackInstance.CurrentLevel;
        }
    }

    [Serializable]
    public struct ItemTypeFlagsGroup
    {
        [SerializeField]
        public ItemTypeMask TypeMasks;

        [SerializeField]
        public LocalizedString GroupNameLoc;

        /// <summary>
        /// Builds a group for one type: the name comes from GlobalUIConfig's info for that type,
        /// and the mask has only bit (int)itemType set, so a type with value 3 gives mask 8.
        /// </summary>
        public ItemTypeFlagsGroup(ItemType itemType)
        {
            GroupNameLoc = SingletonScriptableObject<GlobalUIConfig>.Instance.GetItemTypeInfo(itemType).Name;
            TypeMasks    = (ItemTypeMask)(1 << (int)itemType);
        }

        /// <summary>
        /// True when the type's bit is set in TypeMasks, so a group whose mask combines several
        /// types matches each of them.
        /// </summary>
        public bool Contains(ItemType itemType)
        {
            return TypeMasks.Has(itemType);
        }
    }

    public static class ItemTypeMaskExtensions
    {
        /// <summary>
        /// Tests bit (int)itemType of the mask; for example, mask 0b1010 reports types 1 and 3 as
        /// present.
        /// </summary>
        public static bool Has(this ItemTypeMask mask, ItemType itemType)
        {
            return ((int)mask & (1L << (int)itemType)) != 0;
        }

        // 所有item的掩码
        private static ItemTypeMask _itemMasksAll;
        public static  ItemTypeMask  ItemMasksAll
        {
            get
            {
                // Zero means "not yet computed", so the mask is built on first access and then
                // served from the static field.
                if (_itemMasksAll == 0)
                {
                    var allMask = 0;
                    // type to mask
                    var types = EnumTraits<ItemType>.Values;
                    // ORs one bit per enum value; values 0, 1 and 2 give a mask of 7.
                    for (var i = 0; i < types.Count; i++) allMask |= 1 << (int)types[i];

                    _itemMasksAll = (ItemTypeMask)allMask;
                }

                return _itemMasksAll;
            }
        }

        /// <summary>
        /// Uses the same one-bit shift as the ItemTypeFlagsGroup constructor, so the results can be
        /// combined with or compared against group masks.
        /// </summary>
        public static ItemTypeMask AsTypeMask(this ItemType itemType)
        {
            return (ItemTypeMask)(1 << (int)itemType);
        }
    }

    public static class ItemUtils
    {

        public static readonly int INFINITE_STACK_SIZE;

        /// <summary>
        /// True only for equipment stacks whose InstanceID is a key in AssignedEquipment; for
        /// non-equipment stacks the &amp;&amp; stops before the singleton is read.
        /// </summary>
        public static bool IsEquipmentUsed(this ItemStackInstance itemStackInstance)
        {
            return itemStackInstance.IsEquipment &&
                   Singleton<EquipmentAssignSystem>.Instance.AssignedEquipment.ContainsKey(itemStackInstance.InstanceID);
        }


        public static bool IsEmpty(this ItemQuantity itemQuantity)
        {
            return itemQuantity.ItemID == ConfigId.Empty;
        }

        /// <summary>
        /// Unlike IsEmpty, this also treats a zero quantity as empty; negative quantities are not
        /// caught.
        /// </summary>
        public static bool IsEmptyOrInvalid(this ItemQuantity itemQuantity)
        {
            return itemQuantity.ItemID == ConfigId.Empty || itemQuantity.Quantity == 0;
        }

        // 统计各个道具的道具数量总和
        public static int GetItemQuantityTotalCount(params IReadOnlyCollection<ItemQuantity>[] args)
        {
            // Adds every Quantity across all collections without grouping by ItemID, so a repeated
            // item counts once per entry.
            var total = 0;
            foreach (var itemQuantities in args)
            foreach (var itemQuantity in itemQuantities)
                total += itemQuantity.Quantity;

            return total;
        }

        /// <summary>
        ///     合并道具数量<br />
        ///     Combine the quantity of items.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static List<ItemQuantity> CombineItems(params IReadOnlyCollection<ItemQuantity>[] args)
        {
            // Keyed by ItemID, so duplicates within or across arguments merge; the first entry
            // seen for an ID keeps its other fields and only its Quantity grows. Example: {A:2}
            // and {A:3, B:1} give A:5 and B:1.
            var retDict = new Dictionary<ConfigId, ItemQuantity>();
            foreach (var itemQuantities in args)
            foreach (var itemQuantity in itemQuantities)
                if (retDict.TryGetValue(itemQuantity.ItemID, out var itemQuantityInRet))
                {
                    // The updated value is written back under the same key so the dictionary holds
                    // the running total.
                    itemQuantityInRet.Quantity  += itemQuantity.Quantity;
                    retDict[itemQuantity.ItemID] = itemQuantityInRet;
                }
                else
                {
                    retDict.Add(itemQuantity.ItemID, itemQuantity);
                }

            // The list follows Dictionary.Values enumeration, so callers should not rely on input
            // order.
            return new List<ItemQuantity>(retDict.Values);
        }

        /// <summary>
        ///     combine item then save it to dict
        /// </summary>
        /// <param name="dest"></param>
        /// <param name="sources"></param>
        public static void CombineItems(Dictionary<ConfigId, int> dest, params IReadOnlyDictionary<ConfigId, int>[] sources)
        {
            // Mutates dest in place: each source value is added to an existing key or inserted.
            // Example: dest {A:1} plus source {A:2, B:4} gives {A:3, B:4}.
            foreach (var source in sources)
            foreach (var itemQuantity in source)
                if (dest.ContainsKey(itemQuantity.Key))
                    dest[itemQuantity.Key] += itemQuantity.Value;
                else
                    dest.Add(itemQuantity.Key, itemQuantity.Value);
        }

        public static List<ItemQuantity> RemoveItems(IReadOnlyCollection<ItemQuantity> dest, IReadOnlyCollection<ItemQuantity> sources)
        {
            // First merges duplicate IDs in dest into totals, the same way CombineItems does, so
            // the subtraction below works on one entry per item.
            var retDict = new Dictionary<ConfigId, ItemQuantity>();
            foreach (var itemQuantityInDest in dest)
                if (retDict.TryGetValue(itemQuantityInDest.ItemID, out var itemQuantityInRet))
                {
                    itemQuantityInRet.Quantity        += itemQuantityInDest.Quantity;
                    retDict[itemQuantityInDest.ItemID] = itemQuantityInRet;
                }
                else
                {
                    retDict.Add(itemQuantityInDest.ItemID, itemQuantityInDest);
                }

            // Source items absent from the totals are ignored. A total that reaches zero or below
            // is removed, so a later source entry for the same ID is also ignored. Example: dest
            // A:5 with sources A:5 then A:1 leaves no A.
            foreach (var itemQuantityInSources in sources)
            {
                // dest存在这个道具
                if (retDict.TryGetValue(itemQuantityInSources.ItemID, out var itemQuantityInRet))
                {
                    // 减去这个数量
                    itemQuantityInRet.Quantity          -= itemQuantityInSources.Quantity;
                    retDict[itemQuantityInSources.ItemID] = itemQuantityInRet;
                    // 数量小于零则删掉这个道具
                    if (itemQuantityInRet.Quantity <= 0)
                        retDict.Remove(itemQuantityInSources.ItemID);
                }
            }

            return new List<ItemQuantity>(retDict.Values);
        }

        /// <summary>
        /// All or nothing: every resource is added only when target.CanAdd accepts the whole
        /// collection; otherwise the target is left unchanged.
        /// </summary>
        public static void ReturnResource(IReadOnlyCollection<ItemQuantity> resources, IStorage target, float returnRate = 0f)
        {
            // 容量充足
            if (target.CanAdd(resources))
                foreach (var itemQuantity in resources)
                    target.Add(itemQuantity);
        }

        /// <summary>
        ///     使用configId获取指定道具Config, 并且根据顺序排序
        /// </summary>
        /// <param name="targetArray"></param>
        /// <param name="configGetter"></param>
        public static void SortArrayByItemConfig(ref object[] targetArray, Func<object, ItemConfig> configGetter)
        {
            // Sorts the whole array by delegating with start 0 and the full length.
            SortArrayByItemConfig(ref targetArray, 0, targetArray.Length, configGetter);
        }

        /// <summary>
        ///     使用configId获取指定道具Config, 并且根据顺序排序
        /// </summary>
        /// <param name="targetArray"></param>
        /// <param name="count"></param>
        /// <param name="configGetter"></param>
        public static void SortArrayByItemConfig(ref object[] targetArray, int startIndex, int count, Func<object, ItemConfig> configGetter)
        {
            // A null getter logs an error and leaves the array untouched.
            if (configGetter == null)
            {
                Debug.LogError("item config getter should not be nulll");
                return;
            }

            // Each pack stores the absolute index startIndex + i with the config as its sort key,
            // so only packs move during sorting and the objects are looked up afterwards.
            var sortPack = new TempComparePack[count];
            for (var i = 0; i < count; i++)
            {
                var itemConfig = configGetter.Invoke(targetArray[startIndex + i]);
                sortPack[i] = new TempComparePack(startIndex + i, itemConfig);
            }

            // The pack's CompareTo forwards to the key's own comparison, so the order comes from
            // the configs returned by configGetter.
            TempQuickSort(ref sortPack, 0, sortPack.Length);
            // A separate buffer is needed because writing straight back into targetArray would
            // overwrite elements that later packs still reference by OriginIndex.
            var tempArray = new object[sortPack.Length];
            for (var i = 0; i < sortPack.Length; i++)
                tempArray[i] = targetArray[sortPack[i].OriginIndex];
            
            for (var i = 0; i < count; i++)
                targetArray[i + startIndex] = tempArray[i];
        }

        /// <summary>
        ///     使用快速排序算法时使用局部排序实现
        /// </summary>
        public static void TempQuickSort(ref IComparable[] arr, int startIndex, int count)
        {
            // Converts (start, count) to inclusive bounds; a count of 0 gives tail < head, and the
            // partial sort returns at once.
            QuickSortPartial(ref arr, startIndex, startIndex + count - 1);
        }

        /// <summary>
        /// Pairs a sort key with the index it came from; comparing against any object that is not a
        /// pack returns -1.
        /// </summary>
        public readonly struct TempComparePack: IComparable
        {
            public readonly int         OriginIndex;
            public readonly IComparable Comparable;

            public TempComparePack(int index, IComparable comparable)
            {
                OriginIndex = index;
                Comparable  = comparable;
            }

            public int CompareTo(object obj)
            {
                if (obj is TempComparePack packObj)
                {
                    return Comparable.CompareTo(packObj.Comparable);
                }

                return -1;
            }
        }

        /// <summary>
        ///     快速排序的实现
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="headIndex">头索引</param>
        /// <param name="tailIndex">尾索引, Length-1</param>
        private static void QuickSortPartial(ref IComparable[] arr, int headIndex, int tailIndex)
        {
            // Ranges of zero or one element are left as they are; a two-element range is swapped
            // directly if it is out of order.
            if (tailIndex <= headIndex)
                return;

            if (headIndex + 1 == tailIndex)
            {
                if (arr[headIndex].CompareTo(arr[tailIndex]) > 0)
                {
                    // swap
                    var temp = arr[headIndex];
                    arr[headIndex] = arr[tailIndex];
                    arr[tailIndex] = temp;
                }

                return;
            }

            // The first element of the range is the pivot; the loop below partitions the rest
            // around it.
            var key = arr[headIndex];
            var i   = headIndex;
            var j   = tailIndex;

            // j moves left past elements greater than the pivot, and i moves right past elements
            // not greater than it (CompareTo < 1 means <= 0). An out-of-place pair is swapped, and
            // the loop ends when the two indices meet.
            while (i != j)
            {
                // 按教科书, 这里右侧扫描必须放在左侧扫描的前面, 为了保持基准点的值的位置不是这里改变.
                while (arr[j].CompareTo(key) > 0 && i < j)
                    if (j > headIndex)
                        j--;

                // 按教科书, 这里右侧扫描必须放在左侧扫描的前面, 为了保持基准点的值的位置不是这里改变.
                while (arr[i].CompareTo(key) < 1 && i < j && i < tailIndex)
                    i++;


                if (i < j)
                {
                    var t = arr[i];
                    arr[i] = arr[j];
                    arr[j] = t;
                }
            }

            // 一遍局部排序完成, 基准元素存放在i位置
            if (i != headIndex)
            {
                // Moves the pivot from headIndex to the meeting point i, so smaller-or-equal
                // elements lie to its left.
                var t = arr[i];
                arr[i]          = arr[headIndex];
                arr[headIndex] = t;
            }

            // 对headIndex到i-1的元素进行排序
            if (i != headIndex)
                QuickSortPartial(ref arr, headIndex, i - 1);
            // 对i+1到tailIndex的元素进行排序
            if (i + 1 != tailIndex)
                QuickSortPartial(ref arr, i + 1, tailIndex);
        }

        /// <summary>
        /// Same algorithm as the IComparable[] overload, for arrays of a concrete comparable type
        /// such as TempComparePack.
        /// </summary>
        public static void TempQuickSort<T>(ref T[] arr, int startIndex, int count) where T : IComparable
        {
            QuickSortPartial(ref arr, startIndex, startIndex + count - 1);
        }

        private static void QuickSortPartial<T>(ref T[] arr, int headIndex, int tailIndex) where T : IComparable
        {
            if (tailIndex <= headIndex)
                return;

            if (headIndex + 1 == tailIndex)
            {
                if (arr[headIndex].CompareTo(arr[tailIndex]) > 0)
                {
                    // swap
                    var temp = arr[headIndex];
                    arr[headIndex] = arr[tailIndex];
                    arr[tailIndex] = temp;
                }

                return;
            }

            // Pivot and scan rules match the non-generic QuickSortPartial: j skips elements
            // greater than the key, and i skips elements less than or equal to it.
            var key = arr[headIndex];
            var i   = headIndex;
            var j   = tailIndex;

            while (i != j)
            {
                // 按教科书, 这里右侧扫描必须放在左侧扫描的前面, 为了保持基准点的值的位置不是这里改变.
                while (arr[j].CompareTo(key) > 0 && i < j)
                    if (j > headIndex)
                        j--;

                // 按教科书, 这里右侧扫描必须放在左侧扫描的前面, 为了保持基准点的值的位置不是这里改变.
                while (arr[i].CompareTo(key) < 1 && i < j && i < tailIndex)
                    i++;

                if (i < j)
                {
                    var t = arr[i];
                    arr[i] = arr[j];
                    arr[j] = t;
                }
            }

            // 一遍局部排序完成, 基准元素存放在i位置
            if (i != headIndex)
            {
                // Puts the pivot at its partition position before the two sides are sorted
                // recursively.
                var t = arr[i];
                arr[i]          = arr[headIndex];
                arr[headIndex] = t;
            }

            // 对headIndex到i-1的元素进行排序
            if (i != headIndex)
                QuickSortPartial(ref arr, headIndex, i - 1);
            // 对i+1到tailIndex的元素进行排序
            if (i + 1 != tailIndex)
                QuickSortPartial(ref arr, i + 1, tailIndex);
        }

        // name utils

        /// <summary>
        ///     去除道具名称前面的T几
        /// </summary>
        public static string CutItemName(string itemName)
        {
            // Null or empty input returns string.Empty rather than null.
            if (string.IsNullOrEmpty(itemName))
                return string.Empty;

            // 以T开头...
            if (itemName.Length > 2 && itemName[0] == 'T' && itemName[1] >= '1' && itemName[1] <= '9')
                return itemName.Substring(2);

            // Examples: "T3Sword" becomes "Sword", while "T0Sword", "T3" (only two characters) and
            // "Tank" come back unchanged.
            return itemName;
        }

        /// <summary>
        ///     将道具列表转换成字典格式
        /// </summary>
        public static IReadOnlyDictionary<ConfigId, int> ItemListToDict(IReadOnlyCollection<ItemQuantity> itemList)
        {
            // Duplicate IDs are summed, so [A:2, A:3] becomes {A:5}.
            var dict = new Dictionary<ConfigId, int>();
            foreach (var itemQuantity in itemList)
                if (dict.ContainsKey(itemQuantity.ItemID))
                    dict[itemQuantity.ItemID] += itemQuantity.Quantity;
                else
                    dict.Add(itemQuantity.ItemID, itemQuantity.Quantity);

            return dict;
        }

        /// <summary>
        ///     计算物品堆叠占用的格子数
        /// </summary>
        /// <param name="itemConfig"></param>
        /// <param name="quantity"></param>
        /// <returns></returns>
        public static int CalculateUsedStack(ItemConfig itemConfig, int quantity)
        {
            // Ceiling division, so DefaultStackSize must be nonzero: quantity 25 with stack size
            // 10 gives 2, then 3 for the remainder; 20 gives 2, and 0 gives 0.
            var usedStack = quantity / itemConfig.DefaultStackSize;
            usedStack = quantity % itemConfig.DefaultStackSize == 0 ? usedStack : usedStack + 1;
            return usedStack;
        }

        /// <summary>
        ///     比较两个道具名称是否相同(ex "Armor " Stick"
        /// </summary>
        public static bool CompareItemNameIngoreSpace(string nameA, string nameB)
        {
            // A null or empty name logs an error and returns false instead of comparing.
            if (string.IsNullOrEmpty(nameA) || string.IsNullOrEmpty(nameB))
            {
                Debug.LogError("the item name should not be empty");
                return false;
            }

            // A leading space is rejected before trimming, so only trailing spaces are removed by
            // the Trim below.
            if (nameA[0]==' ' || nameB[0] == ' ')
            {
                Debug.LogError("the item name should not start with empty space -> \' \' ");
                return false;
            }

            nameA = nameA.Trim(' ');
            nameB = nameB.Trim(' ');

            if (nameA[nameA.Length-1]==' ' || nameB[nameB.Length-1]== ' ')
            {
                Debug.LogError("the item name should not end with empty space -> \' \' ");
                return false;
            }
            
            // Each step skips spaces in both names and compares one character, so "Armor  Stick"
            // and "Armor Stick" match.
            var aIndex = 0;
            var bIndex = 0;
            while (aIndex < nameA.Length && bIndex < nameB.Length)
            {
                while (nameA[aIndex] == ' ' && aIndex < nameA.Length)
                    aIndex++;

                while (nameB[bIndex] == ' ' && bIndex < nameB.Length)
                    bIndex++;

                if (nameA[aIndex] != nameB[bIndex])
                    return false;

                aIndex++;
                bIndex++;
            }

            // Names are equal only when both are fully consumed together; a name that still has
            // characters left after the other ends does not match.
            return aIndex == nameA.Length && bIndex == nameB.Length;
        }

        public static bool IsEmptyOrInvalid(this ItemStackInstance stackInstance)
        {
            // Same emptiness rule as the ItemQuantity overload: an empty config ID or a zero
            // quantity.
            return stackInstance.ItemConfigId == ConfigId.Empty || stackInstance.Quantity == 0;
        }
    }
}
