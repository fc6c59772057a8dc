/*
 * Represents one equipment slot of a target entity as a toggle. It shows the item in that slot and
 * signals slot-empty, equipped and locked states through the view's event dispatcher. Setup binds
 * the target and an optional selection callback, subscribes to equip and unequip events in the
 * target's event context, and reads the slot's entry from the entity's equipment buffer. The item
 * comes from the warehouse storage by instance ID, or is rebuilt from the config ID with quantity
 * 1 when the warehouse lookup fails. Turning the toggle on reports the slot to the callback, and
 * right-click asks the equipment assign system to remove the slot's item.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using Game.Combat.Scripts.Equipment.Base;
using Unity.Entities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Game.Character.UI
{
    public class CharacterEquipmentSelectionToggle : UIToggleView, IUICustomEventProvider, IPointerRightClickHandler
    {
        /// <summary>
        /// Each state is its own single bit, from bit 20 up. It is cast to UIEventMask and
        /// dispatched with an on or off flag, and AdditionalEvents exposes this enum type to the
        /// dispatcher.
        /// </summary>
        private enum SlotState
        {
            SlotEmpty = 1 << 20,
            
            OnEquipped = 1 << 21,
            
            Locked = 1 << 22
        }

        [SerializeField] private EquipmentSlot m_slot;
        [SerializeField] private ItemViewDispatcher m_itemViewDispatcher;
        [SerializeField] private TooltipElement m_slotTypeTooltip;
        private Entity m_target;
        private Action<EquipmentSlot> m_onSelect;

        public System.Type AdditionalEvents
        {
            get
            {
                return typeof(SlotState);
            }
        }
        
        public EquipmentSlot Slot { get { return m_slot; } }

        protected void OnEnable()
        {
            // OnDisable drops the subscriptions, so re-enabling must subscribe again.
            // Unsubscribing first keeps a listener from being added twice. The Exists check skips
            // this when no target has been bound yet.
            if (ECS.Exists(m_target))
            {
                UnsubscribeEvents();
                SubscribeEvents();
                UpdateEquipment();
            }

            if (m_slotTypeTooltip)
            {
                // The tooltip text is the slot enum's name.
                m_slotTypeTooltip.SetBinder((go) =>
                {
                    go.ISetup(m_slot.ToString());
                });
            }
        }

        protected void OnDisable()
        {
            UnsubscribeEvents();
        }

        private void OnItemEquipped((Entity, ItemStackInstance) evt)
        {
            // Events carry the affected entity, and only those for this toggle's target are
            // handled.
            if (evt.Item1 == m_target)
            {
                m_dispatcher.Dispatch((UIEventMask)SlotState.OnEquipped, true);
                
                UpdateEquipment();
            }
        }

        private void OnItemUnequipped((Entity, EquipmentSlot) evt)
        {
            if (evt.Item1 == m_target)
            {
                m_dispatcher.Dispatch((UIEventMask)SlotState.OnEquipped, false);
                
                UpdateEquipment();
            }
        }

        public void Setup(Entity entity, Action<EquipmentSlot> onSelect = null)
        {
            // The old target's listeners must go before m_target changes, or they could no longer
            // be removed.
            UnsubscribeEvents();

            m_target = entity;
            m_onSelect = onSelect;

            SubscribeEvents();
            
            // Without a callback the toggle can't be clicked, since OnValueChanged would have
            // nothing to report.
            Toggle.Interactable = m_onSelect != null;
            
            UpdateEquipment();
        }

        public void SetLocked(bool isLocked)
        {
            m_slotTypeTooltip.enabled = !isLocked;
            m_dispatcher.Dispatch((UIEventMask)SlotState.Locked, isLocked);
        }

        public void UpdateEquipment()
        {
            DynamicBuffer<EquipmentBufferData> equipmentBuffers =
                ECS.GetDynamicBuffer<EquipmentBufferData>(m_target);

            // The slot enum value is the index into the buffer. If the buffer is shorter, the
            // method returns before dispatching any state, so the view keeps its previous state.
            int slotIndex = (int)m_slot;

            if (slotIndex >= equipmentBuffers.Length)
            {
                return;
            }

            EquipmentBufferData equipmentData = equipmentBuffers[slotIndex];
            
            ItemInstanceID itemInstanceID = equipmentData.ItemInstanceID;
            ConfigId configId = equipmentData.ConfigID;

            // The stack stays Empty only when the warehouse has no instance with that ID and the
            // config ID is also Empty.
            ItemStackInstance itemStackInstance = ItemStackInstance.Empty;

            if (InventorySystem.Instance.GetStorage(StorageType.Warehouse).TryGetInstance(itemInstanceID, out ItemStackInstance instance))
            {
                itemStackInstance = instance;
            }
            else if (configId != ConfigId.Empty)
            {
                itemStackInstance = new ItemStackInstance(configId, 1);
            }
            
            // An empty slot leaves the item view untouched and is shown only through the SlotEmpty
            // state below.
            if (itemStackInstance != ItemStackInstance.Empty)
            {
                m_itemViewDispatcher.Setup(itemStackInstance.QuantityData);
            }
            
            m_dispatcher.Dispatch((UIEventMask)SlotState.SlotEmpty, itemStackInstance == ItemStackInstance.Empty);
        }

        protected override void OnValueChanged(bool isOn)
        {
            if (isOn)
                m_onSelect?.Invoke(m_slot);
        }

        public void OnPointerRightClick(PointerEventData eventData)
        {
            // Right-click goes straight to the assign system. A later ITEM_UNEQUIPPED event for
            // this target then clears the equipped state and refreshes this slot.
            Oblelin.Game.Equipment.EquipmentAssignSystem.Instance.RemoveEquipmentFrom(m_target, m_slot);
        }

        private void SubscribeEvents()
        {
            // The named tuple types must match the ones used in UnsubscribeEvents for
            // RemoveListener to find these handlers.
            EventBus.WithContext(m_target).AddListener<(Entity target, ItemStackInstance item)>(
                Oblelin.Game.Equipment.EquipmentEvents.ITEM_EQUIPPED, OnItemEquipped);
            
            EventBus.WithContext(m_target).AddListener<(Entity target, EquipmentSlot slot)>(
                Oblelin.Game.Equipment.EquipmentEvents.ITEM_UNEQUIPPED, OnItemUnequipped);
        }

        private void UnsubscribeEvents()
        {
            EventBus.WithContext(m_target).RemoveListener<(Entity target, ItemStackInstance item)>(
                Oblelin.Game.Equipment.EquipmentEvents.ITEM_EQUIPPED, OnItemEquipped);
            
            EventBus.WithContext(m_target).RemoveListener<(Entity target, EquipmentSlot slot)>(
                Oblelin.Game.Equipment.EquipmentEvents.ITEM_UNEQUIPPED, OnItemUnequipped);
        }
    }
}
