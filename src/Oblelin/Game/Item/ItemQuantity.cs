/*
 * Pairs an item's database id with a quantity and level. The ItemConfig is resolved from the id on
 * demand and cached in a field excluded from property generation. Equality, hashing and Empty use
 * only id, quantity and level, and both serialization hooks clamp level and quantity to at least
 * 1.
 */
using System;
using UnityEngine;
using Unity.Properties;
using Oblelin.Engine;
using Oblelin.Engine.Database;

namespace Oblelin.Game.Item
{
    [Serializable]
    public struct ItemQuantity : ISerializationCallbackReceiver
    {
        public ConfigId ItemID;

        public int Quantity;

        [DontCreateProperty]
        private ItemConfig m_itemConfig;

        [Min(1)]
        public int Level;

        public static ItemQuantity Empty { get; } = new ItemQuantity(ConfigId.Empty, 0);

        public ItemRarity Rarity
        {
            get
            {
                // A missing config reports Poor.
                return Config != null ? m_itemConfig.Rarity : ItemRarity.Poor;
            }
        }

        public bool IsEquipment
        {
            get { return Config is EquipmentItemConfig; }
        }

        public bool IsWeapon()
        {
            var equipmentItemConfig = Config as EquipmentItemConfig;

            return equipmentItemConfig != null && equipmentItemConfig.IsWeapon();
        }

        public ItemConfig Config
        {
            get
            {
                // Because this is a struct, the cached config is stored only in the copy whose
                // getter ran.
                if (null == m_itemConfig && ItemID != ConfigId.Empty)
                {
                    var config = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject(ItemID);
                    if (config != null)
                    {
                        // An object of another type leaves the cache null, so the lookup repeats
                        // on each access.
                        m_itemConfig = config as ItemConfig;
                    }
                }
                return m_itemConfig;
            }
            set
            {
                m_itemConfig = value;
                // Keeps ItemID in step with the config; assigning null empties the id.
                ItemID = (m_itemConfig != null) ? m_itemConfig.Id : ConfigId.Empty;
            }
        }

        #region Constructors
        /// <summary>
        /// itemConfig must not be null, because its Id is read here; the level starts at 1.
        /// </summary>
        public ItemQuantity(ItemConfig itemConfig, int quantity)
        {
            m_itemConfig = itemConfig;
            ItemID = itemConfig.Id;
            Quantity = quantity;
            Level = 1;
        }

        public ItemQuantity(ItemConfig itemConfig, int quantity, int level)
        {
            m_itemConfig = itemConfig;
            ItemID = itemConfig.Id;
            Quantity = quantity;
            Level = level;
        }

        public ItemQuantity(ConfigId itemID, int quantity)
        {
            ItemID = itemID;
            Quantity = quantity;
            m_itemConfig = null;
            Level = 1;
        }

        public ItemQuantity(ConfigId configId, int quantity, int level)
        {
            ItemID = configId;
            Quantity = quantity;
            m_itemConfig = null;
            Level = level;
        }

        /// <summary>
        /// Copies the id, the quantity and the resolved config but starts Level at 1;
        /// AddLevelAndRarity sets the level afterwards.
        /// </summary>
        public ItemQuantity(ItemQuantity sourceQuantity)
        {
            ItemID = sourceQuantity.ItemID;
            Quantity = sourceQuantity.Quantity;
            m_itemConfig = sourceQuantity.Config;
            Level = 1;
        }
        #endregion

        public ItemQuantity AddLevelAndRarity(int level, ItemRarity rarity)
        {
            var itemQuantity = new ItemQuantity(this);
            itemQuantity.Level = level;
            return itemQuantity;
        }

        public override string ToString()
        {
            // Comparison is by value, so any item with Empty's id, quantity and level prints as
            // empty.
            if (this == Empty)
            {
                return "empty item";
            }
            return string.Format("item name: {0}, amount: {1}", 
                Config?.ItemName, 
                Quantity);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ItemQuantity))
            {
                return false;
            }
            return this == (ItemQuantity)obj;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hc = 13;
                hc *= 7 + ItemID.GetHashCode();
                hc *= 7 + Quantity.GetHashCode();
                hc *= 7 + Level.GetHashCode();
                return hc;
            }
        }

        private void FixValues()
        {
            Level = Level < 1 ? 1 : Level;
            // A quantity of 0, as in Empty, is raised to 1 whenever either hook runs.
            Quantity = Quantity < 1 ? 1 : Quantity;
        }

        public void OnBeforeSerialize() 
        {
            FixValues();
        }
        public void OnAfterDeserialize() 
        {
            FixValues();
        }

        #region Operators
        public static bool operator ==(ItemQuantity lhs, ItemQuantity rhs)
        {
            return lhs.ItemID == rhs.ItemID
                && lhs.Quantity == rhs.Quantity
                && lhs.Level == rhs.Level;
        }

        public static bool operator !=(ItemQuantity lhs, ItemQuantity rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Multiplies the quantity and keeps config and level, so 3 items times 4 gives 12. The
        /// config must resolve, because the ItemConfig constructor reads its Id.
        /// </summary>
        public static ItemQuantity operator *(ItemQuantity lhs, uint rhs)
        {
            return new ItemQuantity(lhs.Config, lhs.Quantity * (int)rhs, lhs.Level);
        }
        #endregion
    }
}
