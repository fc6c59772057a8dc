/*
 * Keeps "new item" red dots for warehouse items and equipment, each keyed by the item's instance
 * ID under a UI tag set up in the inspector. When the warehouse adds an item, a dot is lit under
 * the tag for its item type and, for equipment, also under the tag for its equipment slot.
 * Removing an item clears those dots, and equipping an item clears its slot dot. AddSaveData
 * collects the IDs still attached to each configured tag so they can be saved. LoadSaveData lights
 * dots again for the saved IDs that the warehouse still holds.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.UI.Reddot;
using Oblelin.Game.Equipment;
using Unity.Entities;
using UnityEngine;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;

namespace Oblelin.Game.UI.Reddot
{
    /// <summary>
    /// Gets storage and equipment events only between OnEnable and OnDisable, and takes part in
    /// save and load through IReddotSaveHandler.
    /// </summary>
    public class ItemReddotHandler : ReddotHandlerBase, IReddotSaveHandler
    {
        /// <summary>
        /// One row of the table that links an equipment slot to the reddot tag used for items of
        /// that slot.
        /// </summary>
        [Serializable]
        private struct EquipmentTypePack
        {
            public global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot Type;
            [UITag]
            public string TypeTag;
        }

        /// <summary>
        /// One row of the table that links an item type to the reddot tag used for items of that
        /// type.
        /// </summary>
        [Serializable]
        private struct ItemTypePack
        {
            public ItemType Type;
            [UITag]
            public string TypeTag;
        }

        /// <summary>
        /// Searched in order by GetItemTypeTag, so if a type is listed twice the first row wins,
        /// and a type with no row gets no dot.
        /// </summary>
        [SerializeField]
        private ItemTypePack[] m_itemTypeArray;
        [SerializeField]
        private EquipmentTypePack[] m_equipmentPackArray;

        /// <summary>
        /// Reads the context set of each configured tag from ReddotManager and keeps every context
        /// that is a non-empty ItemInstanceID. A tag that appears in more than one row adds its IDs
        /// more than once.
        /// </summary>
        public void AddSaveData(ref ReddotSaveData data)
        {
            List<ItemInstanceID> itemResult = new List<ItemInstanceID>();
            int l = m_itemTypeArray.Length;
            for (int i = 0; i < l; i++)
            {
                if (ReddotManager.TryGetContextSet(m_itemTypeArray[i].TypeTag, out var infoSet))
                {
                    foreach (var var in infoSet)
                    {
                        try
                        {
                            // A context that is not an ItemInstanceID throws at this cast, and the
                            // empty catch skips it, so one foreign entry does not stop the rest of
                            // the set from being collected.
                            ItemInstanceID info = (ItemInstanceID)var;
                            if (ItemInstanceID.EmptyID != info)
                            {
                                itemResult.Add(info);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            // Does the same pass for slot tags, but into a separate list, so that loading can send
            // these IDs to AddDotForEquipment instead of the item-type path.
            var equipResult = new List<ItemInstanceID>();
            l = m_equipmentPackArray.Length;
            for (int i = 0; i < l; i++)
            {
                if (ReddotManager.TryGetContextSet(m_equipmentPackArray[i].TypeTag, out var infoSet))
                {
                    foreach (var var in infoSet)
                    {
                        try
                        {
                            ItemInstanceID info = (ItemInstanceID)var;
                            if (ItemInstanceID.EmptyID != info)
                            {
                                equipResult.Add(info);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            // These lists replace the ones in data instead of adding to them, so anything an
            // earlier handler put into these two fields is lost.
            data.NewInventoryItems = itemResult;
            data.NewEquipments = equipResult;
        }

        /// <summary>
        /// The interface call forwards to the public method, so the save manager and direct callers
        /// share one code path.
        /// </summary>
        void IReddotSaveHandler.LoadSaveData(in ReddotSaveData data)
        {
            LoadSaveData(in data);
        }

        /// <summary>
        /// Each saved ID is matched against the warehouse. An ID the warehouse no longer holds is
        /// skipped, so its dot does not come back. The item-type tag is worked out again from the
        /// item's current config, not taken from the save.
        /// </summary>
        public void LoadSaveData(in ReddotSaveData data)
        {
            var inventoryItemList = data.NewInventoryItems;
            var equipItemList = data.NewEquipments;

            // Saved equipment IDs are also looked up in the warehouse, not in any equipped
            // storage.
            var warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            if (inventoryItemList != null && inventoryItemList.Count > 0)
            {
                int itemCount = inventoryItemList.Count;
                for (int i = 0; i < itemCount; i++)
                {
                    if (warehouse.TryGetInstance(inventoryItemList[i], out var stackInstance))
                    {
                        string reddotTag = GetItemTypeTag(stackInstance.Config.ItemType);
                        if (!string.IsNullOrEmpty(reddotTag))
                        {
                            ReddotManager.TrySetDotActivationByPath(reddotTag, true, stackInstance.InstanceID);
                        }
                    }
                }
            }

            // Equipment IDs go through AddDotForEquipment, which picks the slot tag from the
            // item's config.
            if (equipItemList != null && equipItemList.Count > 0)
            {
                int itemCount = equipItemList.Count;
                for (int i = 0; i < itemCount; i++)
                {
                    if (warehouse.TryGetInstance(equipItemList[i], out var stackInstance))
                    {
                        AddDotForEquipment(stackInstance);
                    }
                }
            }
        }

        /// <summary>
        /// These subscriptions must stay paired one for one with the removals in OnDisable, so that
        /// a disabled handler changes no dots.
        /// </summary>
        protected override void OnEnable()
        {
            EventBus.AddListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_ADDED, OnWarehouseItemAdded);
            EventBus.AddListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_REMOVED, OnWarehouseItemRemoved);
            EventBus.AddListener<(Entity, ItemStackInstance)>(EquipmentEvents.ITEM_EQUIPPED, OnGearEquiped);
        }

        protected override void OnDisable()
        {
            EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_ADDED, OnWarehouseItemAdded);
            EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_REMOVED, OnWarehouseItemRemoved);
            EventBus.RemoveListener<(Entity, ItemStackInstance)>(EquipmentEvents.ITEM_EQUIPPED, OnGearEquiped);
        }

        /// <summary>
        /// Each added stack gets a type dot, and equipment also gets a slot dot. Both are keyed by
        /// InstanceID so that the removal and equip handlers can clear the same entries later.
        /// </summary>
        private void OnWarehouseItemAdded(StorageItemChangeData eventData)
        {
            var stackList = eventData.ItemList;
            int count = stackList.Count;
            for (int i = 0; i < count; i++)
            {
                var stackInstance = stackList[i].StackResult;
                if (stackInstance.IsEquipment)
                {
                    AddDotForEquipment(stackInstance);
                }

                string tag = GetItemTypeTag(stackInstance.Config.ItemType);
                if (!string.IsNullOrEmpty(tag))
                {
                    ReddotManager.TrySetDotActivationByPath(tag, true, stackInstance.InstanceID);
                }
            }
        }

        private void OnWarehouseItemRemoved(StorageItemChangeData eventData)
        {
            var stackList = eventData.ItemList;
            int count = stackList.Count;
            for (int i = 0; i < count; i++)
            {
                var stackInstance = stackList[i].StackResult;

                if (stackInstance.IsEquipment)
                {
                    RemoveDotForEquipment(stackInstance);
                }
                // Clears the type dot with the same InstanceID context that was used when the item
                // was added.
                ReddotManager.TrySetDotActivationByPath(GetItemTypeTag(stackInstance.Config.ItemType), false, stackInstance.InstanceID);
            }
        }

        /// <summary>
        /// Equipping clears only the slot dot; the item-type dot stays until the item leaves the
        /// warehouse. Empty or invalid stacks are ignored.
        /// </summary>
        private void OnGearEquiped((Entity playerEntity, ItemStackInstance itemStackInstance) eventData)
        {
            var itemStackInstance = eventData.itemStackInstance;
            if (!ItemUtils.IsEmptyOrInvalid(itemStackInstance))
            {
                RemoveDotForEquipment(itemStackInstance);
            }
        }

        /// <summary>
        /// A linear search where the first match wins. It returns null when no row matches, and
        /// callers treat null or empty as "no dot".
        /// </summary>
        private string GetItemTypeTag(ItemType itemType)
        {
            int l = m_itemTypeArray.Length;
            for (int i = 0; i < l; i++)
            {
                if (m_itemTypeArray[i].Type == itemType)
                {
                    return m_itemTypeArray[i].TypeTag;
                }
            }
            return null;
        }

        /// <summary>
        /// Same first-match search over the slot table, with the same null result when nothing
        /// matches.
        /// </summary>
        private string GetEquipSlotTag(global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot equipmentSlot)
        {
            int l = m_equipmentPackArray.Length;
            for (int i = 0; i < l; i++)
            {
                if (m_equipmentPackArray[i].Type == equipmentSlot)
                {
                    return m_equipmentPackArray[i].TypeTag;
                }
            }
            return null;
        }

        /// <summary>
        /// Picks a slot in this order: any weapon config gives PrimaryWeapon. Otherwise, if the
        /// EQUIPMENT_TYPE UI data is GearTypeEnumUiData, the slot is Armor unless TryGetValue gives
        /// another slot. Any other equipment gets no dot. For example, gear type data whose
        /// TryGetValue fails ends up under the Armor tag.
        /// </summary>
        private void AddDotForEquipment(ItemStackInstance itemStackInstance)
        {
            // Configs that are not EquipmentItemConfig fall through and do nothing.
            var equipmentConfig = itemStackInstance.Config as EquipmentItemConfig;
            if (equipmentConfig != null)
            {
                var baseEquipConfig = equipmentConfig.EquipmentConfig;
                var uiData = baseEquipConfig.UiData.GetFirst(I2.Loc.Game.Combat.Scripts.UI.UiDataKey.EQUIPMENT_TYPE);

                global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot euqipmentSlot;
                // The weapon check comes before the UI data check, so a weapon is always put under
                // PrimaryWeapon whatever gear type data it has.
                if (baseEquipConfig is global::Game.Combat.Scripts.Weapons_New.Weapons.BaseWeaponConfig)
                {
                    euqipmentSlot = global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.PrimaryWeapon;
                }
                else if (uiData is I2.Loc.Game.Combat.Scripts.UI.GearTypeEnumUiData gearTypeData)
                {
                    euqipmentSlot = global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.Armor;
                    if (gearTypeData != null && gearTypeData.TryGetValue(out global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot targetSlot))
                    {
                        euqipmentSlot = targetSlot;
                    }
                }
                else
                {
                    return;
                }
                string slotTag = GetEquipSlotTag(euqipmentSlot);
                if (!string.IsNullOrEmpty(slotTag))
                {
                    ReddotManager.TrySetDotActivationByPath(slotTag, true, itemStackInstance.InstanceID);
                }
            }
        }

        /// <summary>
        /// Must pick the slot exactly as AddDotForEquipment does; otherwise it clears a different
        /// tag and the dot that was set stays lit.
        /// </summary>
        private void RemoveDotForEquipment(ItemStackInstance itemStackInstance)
        {
            var equipmentConfig = itemStackInstance.Config as EquipmentItemConfig;
            if (equipmentConfig != null)
            {
                var baseEquipConfig = equipmentConfig.EquipmentConfig;
                var uiData = baseEquipConfig.UiData.GetFirst(I2.Loc.Game.Combat.Scripts.UI.UiDataKey.EQUIPMENT_TYPE);

                global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot euqipmentSlot;
                if (baseEquipConfig is global::Game.Combat.Scripts.Weapons_New.Weapons.BaseWeaponConfig)
                {
                    euqipmentSlot = global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.PrimaryWeapon;
                }
                else if (uiData is I2.Loc.Game.Combat.Scripts.UI.GearTypeEnumUiData gearTypeData)
                {
                    euqipmentSlot = global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot.Armor;
                    if (gearTypeData != null && gearTypeData.TryGetValue(out global::Game.Combat.Scripts.Equipment.Base.EquipmentSlot targetSlot))
                    {
                        euqipmentSlot = targetSlot;
                    }
                }
                else
                {
                    return;
                }

                string slotTag = GetEquipSlotTag(euqipmentSlot);
                if (!string.IsNullOrEmpty(slotTag))
                {
                    ReddotManager.TrySetDotActivationByPath(slotTag, false, itemStackInstance.InstanceID);
                }
            }
        }
    }
}
