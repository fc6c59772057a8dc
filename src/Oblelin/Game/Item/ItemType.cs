/*
 * Item categories with explicit values; each value is also the bit position that ItemTypeMask uses
 * for that category.
 */
using System;

namespace Oblelin.Game.Item
{
    [System.Serializable]
    public enum ItemType
    {
        None = 0,
        Resource = 1,
        Food = 2,
        Equipment = 3,
        QuestItem = 4,
        Cuisine = 5,
        Schematic = 6,
        Journal = 7
    }
}
