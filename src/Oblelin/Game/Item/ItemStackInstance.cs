/*
 * Wraps an ItemQuantity with an ItemInstanceID so that each stack is a distinct instance. Every
 * constructor draws a fresh id from ItemInstanceID.CreateID, and CreateFromSave then replaces it
 * with the saved one. DuplicateItem copies the item data under a new id. Equality and hashing use
 * both the id and the quantity data, while CompareItemInfo compares only config id and level.
 */
using System;
using UnityEngine;
using Unity.Properties;
using Oblelin.Engine;
using Oblelin.Engine.Database;

namespace Oblelin.Game.Item
{
    [Serializable]
    public struct ItemStackInstance : ISerializationCallbackReceiver
    {
        [SerializeField]
        ItemInstanceID m_instanceID;
        public ItemQuantity QuantityData;

        public static ItemStackInstance Empty { get; } = new ItemStackInstance()
        {
            m_instanceID = ItemInstanceID.EmptyID,
            QuantityData = ItemQuantity.Empty
        };

        public ItemInstanceID InstanceID => m_instanceID;
        public ConfigId ItemConfigId => QuantityData.ItemID;
        /// <summary>
        /// QuantityData is a field, so the setter changes the stored struct in place rather than a
        /// copy.
        /// </summary>
        public int Quantity 
        {
            get
            {
                return QuantityData.Quantity;
            }
            set
            {
                QuantityData.Quantity = value;
            }
        }
        public ItemRarity Rarity
        {
            get
            {
                return Config != null ? QuantityData.Rarity : ItemRarity.Poor;
            }
        }

        public int CurrentLevel
        {
            get
            {
                return QuantityData.Level;
            }
            set
            {
                QuantityData.Level = value;
            }
        }

        /// <summary>
        /// Reads the config's Tier, so it needs a resolved config.
        /// </summary>
        public int OriginLevel => Config.Tier;

        public bool IsEquipment
        {
            get
            {
                // A stack with the empty instance id is never treated as equipment, even when its
                // config is equipment.
                return InstanceID != ItemInstanceID.EmptyID && Config is EquipmentItemConfig;
            }
        }

        public ItemConfig Config => QuantityData.Config;

        /// <summary>
        /// StackSize and IsStackFull both need a resolved config.
        /// </summary>
        public int StackSize => Config.DefaultStackSize;

        public bool IsStackFull => Quantity >= StackSize;

        #region Save Support
        public static ItemStackInstance CreateFromSave(ItemStackInstanceSave save)
        {
            // The object initializer runs after the constructor, so it replaces the freshly
            // generated id with the saved one and the instance keeps its identity across saves.
            return new ItemStackInstance(save.ItemConfigId, save.Quantity, save.Rarity, save.CurrentLevel)
            {
                m_instanceID = save.InstanceID
            };
        }
        #endregion
        #region Constructors
        public ItemStackInstance(ItemConfig config, int quantity)
        {
            m_instanceID = ItemInstanceID.CreateID();
            QuantityData = new ItemQuantity(config, quantity);
        }
        public ItemStackInstance(ItemConfig config, int quantity, int level)
        {
            m_instanceID = ItemInstanceID.CreateID();
            QuantityData = new ItemQuantity(config, quantity, level);
        }

        public ItemStackInstance(
            ConfigId configId,
            int quantity,
            ItemRarity itemRarity,
            int level)
        {
            m_instanceID = ItemInstanceID.CreateID();
            QuantityData = new ItemQuantity(configId, quantity, level);
        }

        public ItemStackInstance(ConfigId configId, int quantity)
        {
            m_instanceID = ItemInstanceID.CreateID();
            QuantityData = new ItemQuantity(configId, quantity);
        }

        public ItemStackInstance(
            ItemQuantity itemQuantity)
        {
            m_instanceID = ItemInstanceID.CreateID();
            QuantityData = itemQuantity;
        }
        #endregion

        public ItemStackInstance DuplicateItem()
        {
            // The copy gets a new instance id, so it does not compare equal to the original even
            // when the item data matches.
            return new ItemStackInstance(Config, Quantity, CurrentLevel);
        }

        public void OnBeforeSerialize() 
        {
            // A stack that still carries the empty id gets a real one before it is saved, and
            // level and quantity are clamped to at least 1.
            if (m_instanceID == ItemInstanceID.EmptyID)
            {
                m_instanceID = ItemInstanceID.CreateID();
            }
            CurrentLevel = CurrentLevel < 1 ? 1 : CurrentLevel;
            Quantity = Quantity < 1 ? 1 : Quantity;
        }

        public void OnAfterDeserialize() 
        {
        }

        public bool CompareItemInfo(ItemStackInstance other)
        {
            // Ignores quantity and instance id, so two stacks of the same item at the same level
            // match even with different counts.
            return ItemConfigId == other.ItemConfigId &&
                CurrentLevel == other.CurrentLevel;
        }

        public override string ToString()
        {
            if (this == Empty)
            {
                return "empty item";
            }
            return string.Format("{0}; {1};",
                InstanceID,
                QuantityData);
        }

        public override bool Equals(object obj)
        {
            if (obj is ItemStackInstance)
            {
                var other = (ItemStackInstance)obj;
                return this == other;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hc = 13;
                hc *= 7 + InstanceID.GetHashCode();
                hc *= 7 + QuantityData.GetHashCode();
                return hc;
            }
        }

        #region Operators
        public static bool operator ==(ItemStackInstance lhs, ItemStackInstance rhs)
        {
            // Instance ids are compared first, so stacks with the same item data but different ids
            // are unequal.
            if (lhs.InstanceID != rhs.InstanceID)
            {
                return false;
            }
            if (lhs.QuantityData != rhs.QuantityData)
            {
                return false;
            }
            return true;
        }

        public static bool operator !=(ItemStackInstance lhs, ItemStackInstance rhs)
        {
            return !(lhs == rhs);
        }
        #endregion
    }
}
