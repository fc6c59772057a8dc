/*
 * Level-tiered lists of items that a visitor prefers. Each PreferredItems tier has a minimum level
 * and a list of item configs, and its subclass decides which item types are allowed: food tiers
 * take only Cuisine, and sell tiers take anything except Food, Cuisine and QuestItem. A container
 * resolves a level by scanning its tiers backwards from the last and using the first whose
 * MinLevel is at or below that level. That is the highest qualifying tier once ValidateLevels has
 * sorted the tiers in ascending order.
 */
using System.Collections.Generic;
using System.Linq;
using Oblelin.Game.Item;
using UnityEngine;

namespace Game.Visitor.Scripts.Generator
{

    [System.Serializable]
    public abstract class PreferredItems
    {
        [SerializeField]
        private int m_minLevel;
        [SerializeField]
        private List<ItemConfig> m_configs;
        
        public int MinLevel => m_minLevel;
        public IReadOnlyCollection<ItemConfig> Configs => m_configs.AsReadOnly();

        /// <summary>
        /// The base accepts no type, so ValidateConfigs would strip every entry from a tier that
        /// has no override.
        /// </summary>
        protected virtual bool IsValidType(ItemType type) => false;


        public ItemConfig GetRandomItem()
        {
            // The int overload excludes the upper bound, giving 0 to Count-1; an empty list makes
            // Range(0, 0) return 0, and the indexer then throws.
            var index = UnityEngine.Random.Range(0, m_configs.Count);
            return m_configs[index];
        }

        public bool HasItem(ItemConfig config)
        {
            return m_configs.Contains(config);
        }

        private bool ValidateConfigs()
        {
            // Runs backwards so RemoveAt does not shift entries not yet visited; a null entry
            // fails at once, before any later removals.
            for (var i = m_configs.Count - 1; i >= 0; i--)
            {
                var config = m_configs[i];
                if (config == null)
                    return false;

                if (!IsValidType(config.ItemType))
                    m_configs.RemoveAt(i);
            }

            return m_configs.Count > 0;
        }
    }


    [System.Serializable]
    public class PreferredFoodItems : PreferredItems
    {
        protected override bool IsValidType(ItemType type) => type == ItemType.Cuisine;
    }

    [System.Serializable]
    public class PreferredSellItems : PreferredItems
    {
        protected override bool IsValidType(ItemType type)
        {
            switch (type)
            {
                case ItemType.Food:
                case ItemType.Cuisine:
                case ItemType.QuestItem:
                    return false;
                default:
                    return true;
            }
        }
    }



    [System.Serializable]
    public abstract class PreferredItemContainer<T>
        where T : PreferredItems
    {
        [SerializeField]
        private List<T> m_preferredItems;

        private int CompareLevel(T lhs, T rhs) { return lhs.MinLevel.CompareTo(rhs.MinLevel); }

        public ItemConfig GetRandomItem(int level)
        {
            for (var i = m_preferredItems.Count - 1; i >= 0; i--)
            {
                // With tiers at 0, 5 and 10, level 7 skips 10 and picks 5, while level -1 matches
                // none and gets null.
                var items = m_preferredItems[i];
                if (level >= items.MinLevel)
                {
                    return items.GetRandomItem();
                }
            }

            return null;
        }

        public IReadOnlyCollection<ItemConfig> GetItemsForLevel(int level)
        {
            for (var i = m_preferredItems.Count - 1; i >= 0; i--)
            {
                var items = m_preferredItems[i];
                if (level >= items.MinLevel)
                {
                    return items.Configs;
                }
            }

            return null;
        }

        public bool HasItem(int level, ItemConfig config)
        {
            for (var i = m_preferredItems.Count - 1; i >= 0; i--)
            {
                var items = m_preferredItems[i];
                if (level >= items.MinLevel)
                {
                    return items.HasItem(config);
                }
            }

            return false;
        }

        private bool ValidateLevels(List<T> items, ref string error)
        {
            HashSet<int> hash = new HashSet<int>();
            for (var i = items.Count - 1; i >= 0; i--)
            {
                var item = items[i];
                // Add returns false for a repeated MinLevel, and the list is then left unsorted.
                if (!hash.Add(item.MinLevel))
                {
                    error = "More than 1 entry with the same level";
                    return false;
                }
            }
            
            // Ascending order is what lets the backward scans find the highest qualifying tier.
            items.Sort(CompareLevel);
            return true;
        }
    }

    [System.Serializable]
    public class PreferredFoodItemContainer : PreferredItemContainer<PreferredFoodItems>
    {
    }
    
    [System.Serializable]
    public class PreferredSellItemContainer : PreferredItemContainer<PreferredSellItems>
    {
    }
}
