/*
 * One loot table entry: an item quantity with an integer weight relative to the other entries.
 */
using UnityEngine;

namespace Oblelin.Game.Item
{
    [System.Serializable]
    public class ItemLootTableElement
    {
        [SerializeField]
        private int m_weight;
        [SerializeField]
        private ItemQuantity m_lootItem;

        public ItemQuantity LootItem => m_lootItem;
        public int Weight => m_weight;
    }
}
