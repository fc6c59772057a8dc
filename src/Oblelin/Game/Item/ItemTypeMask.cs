/*
 * Flag set of item types, where each flag is 1 shifted left by the matching ItemType value.
 */
using System;

namespace Oblelin.Game.Item
{
    [Serializable]
    [Flags]
    public enum ItemTypeMask
    {
        None = 0,
        All = 254,
        Resource = 1 << 1,
        /// <summary>
        /// Food is 36: bit 2 (Food) plus bit 5 (Cuisine), so one flag covers both.
        /// </summary>
        Food = 1 << 2 | 1 << 5,
        Equipment = 1 << 3,
        QuestItem = 1 << 4,
        SellItem = Resource | Equipment,
        /// <summary>
        /// 254 with bit 5 cleared gives 222, which keeps every category except Cuisine.
        /// </summary>
        DefaultInventoryMask = All & ~(1 << 5),
        DefaultInventoryUIMask = Resource | 1 << 2 | Equipment | QuestItem
    }
}
