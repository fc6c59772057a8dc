/*
 * A loot table with a drop chance and weighted entries. TryGetLootOnce decides whether the table
 * drops at all, and RollOnceFromTable picks one entry by weight. IsTableInvalid flags data that
 * would break those rolls.
 */
using System.Collections.ObjectModel;
using UnityEngine;
using Oblelin.Engine.Database;

namespace Oblelin.Game.Item
{
    [System.Serializable]
    public class ItemLootTable
    {
        [SerializeField, Range(0, 1)]
        private float m_tableProbability;
        [SerializeField]
        private ItemLootTableElement[] m_tableElements;

        private ReadOnlyCollection<ItemLootTableElement> m_readOnlyLootTable;
        public float TableProbability => m_tableProbability;        
        /// <summary>
        /// Wrapped once on first access and cached after that.
        /// </summary>
        public ReadOnlyCollection<ItemLootTableElement> LootTable
        {
            get
            {
                if (m_readOnlyLootTable == null)
                {
                    m_readOnlyLootTable = new ReadOnlyCollection<ItemLootTableElement>(m_tableElements);
                }
                return m_readOnlyLootTable;
            }
            private set { m_readOnlyLootTable = value; }
        }

        public static bool TryGetLootOnce(ItemLootTable table, float modifier = 0)
        {
            // The modifier scales the chance in proportion: probability 0.2 with modifier 0.5
            // gives a threshold of 0.3.
            return Random.Range(0f, 1f) <= table.TableProbability * (1 + modifier);
        }

        public static ItemQuantity RollOnceFromTable(ItemLootTable table) 
        {
            ItemQuantity selectedItem = new ItemQuantity();
            var lootTable = table.LootTable;
            int itemProbabilitySummedWeight = 0;
            int itemWeight = 0;

            for (int i = 0; i < lootTable.Count; i++)
            {
                itemProbabilitySummedWeight += lootTable[i].Weight;
            }
            // Draws from 1 to the weight sum inclusive, then subtracts weights until one covers
            // the remainder. Weights 3 and 1 give a sum of 4: draws 1 to 3 pick the first entry
            // and 4 picks the second. An empty table draws 1 and returns a default ItemQuantity.
            int randomWeight = Random.Range(1, itemProbabilitySummedWeight + 1);
            for (int i = 0; i < lootTable.Count; i++)
            {
                if (randomWeight > lootTable[i].Weight)
                {
                    randomWeight -= lootTable[i].Weight;
                }
                else
                {
                    selectedItem = lootTable[i].LootItem;
                    break;
                }
            }

            return selectedItem;
        }

        public bool IsTableInvalid()
        {
            // Requires at least one entry and a probability in 0..1. Each entry needs a non-zero
            // quantity, a config resolved through the database and a weight of at least 1, which
            // keeps the weight sum positive.
            if (m_tableElements.Length == 0 || m_tableProbability < 0 || m_tableProbability > 1)
            {
                return true;
            }

            for (int i = 0; i < m_tableElements.Length; i++)
            {
                if (m_tableElements[i].LootItem.Quantity == 0 
                    || m_tableElements[i].LootItem.Config == null 
                    || m_tableElements[i].Weight < 1)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
