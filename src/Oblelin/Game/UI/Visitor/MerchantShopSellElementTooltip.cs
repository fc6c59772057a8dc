/*
 * Fills a tooltip for a shop sell element. The basic item tooltip is always set up, and the
 * out-of-stock group shows when the quantity is zero. For equipment, an equipment tooltip also
 * compares the offered item with what the player has equipped in the matching slot. Holding the
 * HoldStack input swaps the basic tooltip for the equipment one, and releasing it swaps back.
 * OnDataSet subscribes to the input's started and canceled events and OnDataRelease removes them,
 * so each data set must be matched by a release.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Equipment;
using Oblelin.Game.Input;
using Oblelin.Game.Item;
using Game.Combat.Scripts.Equipment.Base;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Oblelin.Game.UI.Visitor
{
    public class MerchantShopSellElementTooltip : DataWidget<MerchantShopSellElementUI>
    {
        [SerializeField] private EquipmentTooltip m_equipmentTooltip;
        [SerializeField] private InventoryItemBasicTooltip m_inventoryItemTooltip;
        [SerializeField] private GameObject m_outOfStockGroup;
        [SerializeField] private GameObject m_equipmentControl;

        protected override void OnDataSet(MerchantShopSellElementUI data)
        {
            var itemQuantity = data.ItemData;

            m_inventoryItemTooltip.Setup(itemQuantity);
            
            var outOfStock = itemQuantity.Quantity == 0;
            m_outOfStockGroup.SetActive(outOfStock);
            
            m_equipmentControl.SetActive(itemQuantity.IsEquipment);
            
            if (itemQuantity.IsEquipment)
            {
                var playerEntity = GameData.Instance.PlayerEntity;
                // Stays Empty when no slot is found for the config. The last argument of
                // EquipmentTooltipUIData then becomes false, which marks that there is no equipped
                // item to compare with.
                var focusEquipmentItemInstance = ItemStackInstance.Empty;
                if (EquipmentAssignSystem.Instance.TryGetRelatedSlotForEquipmentConfig(itemQuantity.Config as EquipmentItemConfig, out var equipmentSlot))
                {
                    focusEquipmentItemInstance = EquipmentAssignSystem.Instance.GetEquippedItemInstance(playerEntity, equipmentSlot);
                }
                var equipmentTooltipUIData = new EquipmentTooltipUIData(playerEntity, new ItemStackInstance(itemQuantity), focusEquipmentItemInstance, focusEquipmentItemInstance != ItemStackInstance.Empty);
                m_equipmentTooltip.Setup(equipmentTooltipUIData);
            }
            
            // The current input value is read so that a key already held when the tooltip opens
            // shows the equipment view at once. A value above 0.5 counts as pressed, and a default
            // context is passed because the handlers ignore it.
            if (itemQuantity.IsEquipment && InputManager.UI.HoldStack.ReadValue<float>() > 0.5f)
            {
                ShowEquipment(new InputAction.CallbackContext());
            }
            else
            {
                HideEquipment(new InputAction.CallbackContext());
            }
            // Subscribing after the initial show or hide means later presses and releases switch
            // the view while the tooltip stays bound.
            InputManager.UI.HoldStack.started += ShowEquipment;
            InputManager.UI.HoldStack.canceled += HideEquipment;
        }

        protected override void OnDataRelease(MerchantShopSellElementUI data)
        {
            InputManager.UI.HoldStack.started -= ShowEquipment;
            InputManager.UI.HoldStack.canceled -= HideEquipment;
        }
        
        private void ShowEquipment(InputAction.CallbackContext ctx)
        {
            // Pressing hold on a non-equipment item, or with no data bound, does nothing.
            // HideEquipment has no such check and always restores the basic tooltip.
            if (HasData)
            {
                if (Data.ItemData.IsEquipment)
                {
                    m_inventoryItemTooltip.HideInstant();
                    m_equipmentTooltip.ShowInstant();
                }
            }
        }
        
        private void HideEquipment(InputAction.CallbackContext ctx)
        {
            m_inventoryItemTooltip.ShowInstant();
            m_equipmentTooltip.HideInstant();
        }
    }
}
