/*
 * Serialized definition of an item, kept in the object database: general info, type, rarity, stack
 * size, cost, happiness, tier and harvesting mastery. It also defines a sort order for items and
 * an implicit conversion to bool for existence checks.
 */
using System;
using UnityEngine;
using Oblelin.Engine.UI;
using Oblelin.Engine.Database;
using Game.Character.Scripts.Mastery;

namespace Oblelin.Game.Item
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ItemConfig", menuName = "Oblelin/Item/NormalItem")]
    public class ItemConfig : DatabaseObject, IComparable
    {
        [SerializeField]
        private GeneralInfo m_itemGeneralInfo;

        [SerializeField]
        private ItemType m_itemType;

        [SerializeField]
        private ItemRarity m_itemRarity;

        [SerializeField]
        private int m_stackSize = 99;

        [SerializeField]
        private int m_cost;

        [SerializeField]
        private int m_happiness;

        [SerializeField]
        private int m_tier;

        [SerializeField]
        private bool m_notForSale;

        [SerializeField]
        private NonCombatMasteryType m_harvestingMasteryType = NonCombatMasteryType.Extraction;

        [SerializeField]
        private int m_harvestingMasteryPoints;

        public GeneralInfo ItemGeneralInfo => m_itemGeneralInfo;
        public string ItemName => m_itemGeneralInfo.Name; 
        public string ItemDescription => m_itemGeneralInfo.Description;
        public Sprite ItemIcon => m_itemGeneralInfo.Icon;
        public ItemType ItemType => m_itemType;
        public ItemRarity Rarity => m_itemRarity;
        public int DefaultStackSize => m_stackSize;
        public int Cost => m_cost;
        public int Happiness => m_happiness;
        public int Tier => m_tier;
        public bool IsNotForSale => m_notForSale;
        public int HarvestingMasteryPoints => m_harvestingMasteryPoints;
        public NonCombatMasteryType HarvestingMasteryType => m_harvestingMasteryType;

        /// <summary>
        /// Lets a config be used directly in conditions; if the null comparison throws, the
        /// conversion yields false instead of passing the exception on.
        /// </summary>
        public static implicit operator bool(ItemConfig config)
        {
            try
            {
                return config != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Orders items by ItemType ascending, then by Tier descending, then by English name after
        /// ItemUtils.CutItemName. For two items of the same type with tiers 3 and 1, the tier 3
        /// item returns -1 and sorts first.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                // A null comparand sorts before this item.
                return 1;
            }

            var otherItemConfig = obj as ItemConfig;
            if (otherItemConfig != null)
            {
                if (this == otherItemConfig)
                {
                    return 0;
                }

                if (ItemType != otherItemConfig.ItemType)
                {
                    return ItemType < otherItemConfig.ItemType ? -1 : 1;
                }

                if (Tier != otherItemConfig.Tier)
                {
                    return Tier > otherItemConfig.Tier ? -1 : 1;
                }

                var itemName = ItemGeneralInfo.Name.GetEnglishString();

                var itemConfigName = otherItemConfig.ItemGeneralInfo.Name.GetEnglishString();

                var cutItemName = ItemUtils.CutItemName(itemName);
                var cutItemConfigName = ItemUtils.CutItemName(itemConfigName);

                // String.Compare without a comparison argument uses the current culture.
                return String.Compare(cutItemName, cutItemConfigName);
            }

            // Any other type is logged as an ArgumentException, with the object passed as context
            // when it is a Unity object. It then compares as -1, so the call does not throw.
            var message = string.Format("Object_{0} is not a ItemConfig", obj);
            if (obj is UnityEngine.Object)
            {
                Debug.LogException(new ArgumentException(message), obj as UnityEngine.Object);
            }
            else
            {
                Debug.LogException(new ArgumentException(message));
            }

            return -1;
        }
    }
}
