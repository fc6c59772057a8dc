/*
 * Shows one equipment slot of an entity and removes its item on right click. When data is set, it
 * reads the slot's entry in the entity's EquipmentBufferData buffer and resolves it to an item
 * stack. It then picks either an item tooltip or a slot-name tooltip. The slot enum value doubles
 * as the buffer index, and the slot is also raised as an enum state on the widget's dispatcher.
 */
using AK.Wwise;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Equipment;
using Oblelin.Game.Localization;
using I2.Loc;
using Unity.Entities;
using Oblelin.Game.Storage;
using Game.Combat.Scripts.Equipment.Base;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Game.UI
{
    public class EquipmentSlotToggle : DataWidget<(Entity, EquipmentSlot)>, 
        IUIEnumEventProvider<EquipmentSlot>, IPointerRightClickHandler
    {
        [SerializeField]
        private ItemViewDispatcher m_itemViewDispatcher; 
        
        [SerializeField]
        private TooltipElement m_tooltipElement;
        
        [SerializeField]
        private UIWidget m_equipmentTooltipPrefab;
        
        [SerializeField]
        private UIWidget m_slotNameTooltipPrefab;
        
        [SerializeField]
        private AK.Wwise.Event m_rightClickSfx;

        private Entity    m_target;
        private EquipmentSlot    m_slot;

        /// <summary>
        /// Item shown in the slot, or ItemStackInstance.Empty; reset when the data is released.
        /// </summary>
        private ItemStackInstance m_equippedItemInstance = ItemStackInstance.Empty;

        protected override void OnDataSet((Entity, EquipmentSlot) data)
        {
            m_target = data.Item1;
            m_slot = data.Item2;
            m_dispatcher.SetState(m_slot, true);
            var instancesBuffer = ECS.GetDynamicBuffer<EquipmentBufferData>(m_target);
            int index = (int)m_slot;
            // Slots past the buffer's end keep only the state set above, and their view and
            // tooltip are not touched.
            if (index >= instancesBuffer.Length)
            {
                return;
            }

            var instanceData = instancesBuffer[index];
            ItemInstanceID instanceID = instanceData.ItemInstanceID;
            var configID = instanceData.ConfigID;
            m_equippedItemInstance = ItemStackInstance.Empty;
            // The warehouse instance is preferred. When the instance ID is not found there but a
            // config ID is stored, a one-item stack is built from that config.
            if (Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse).TryGetInstance(instanceID, out var itemInstance))
            {
                m_equippedItemInstance = itemInstance;
            }
            else if (configID != ConfigId.Empty)
            {
                // assuming the provided config is a valid equipment with `equippedQuantity` 1
                m_equippedItemInstance = new ItemStackInstance(configID, 1);
            }

            if (m_equippedItemInstance != ItemStackInstance.Empty)
            {
                m_itemViewDispatcher.Setup(m_equippedItemInstance.QuantityData);

                m_tooltipElement.SetPrefab(m_equipmentTooltipPrefab);
                // The binders read m_target and m_equippedItemInstance when they run, not when
                // they are set, because the lambdas capture this.
                m_tooltipElement.SetBinder(go => go.ISetup(new EquipmentTooltipUIData(m_target, m_equippedItemInstance), SetupParameter.CloseDispatch(true, false)));
            }
            else
            {
                m_itemViewDispatcher.Clear(true, AnimationFactory.None);
                m_tooltipElement.SetPrefab(m_slotNameTooltipPrefab);
                m_tooltipElement.SetBinder(go => go.ISetup((LocalizedString)m_slot.ToLocalizationKey(), SetupParameter.CloseDispatch(true, false)));
            }
        }

        protected override void OnDataRelease((Entity, EquipmentSlot) data)
        {
            m_equippedItemInstance = ItemStackInstance.Empty;
        }

        public void OnPointerRightClick(PointerEventData eventData)
        {
            // Right clicks before any data is set are ignored.
            if (HasData)
            {
                EquipmentAssignSystem.Instance.RemoveEquipmentFrom(m_target, m_slot);
                m_rightClickSfx.Post(gameObject);
            }
        }
    }
}
