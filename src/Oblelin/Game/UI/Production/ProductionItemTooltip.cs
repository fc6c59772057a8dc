/*
 * Fills the hover tooltip for one production recipe with several parts. These are the shown item,
 * its cost list with a warehouse shortage flag, lock state with unlock conditions, and the
 * required production points. For equipment results it also sets up a comparison against the
 * player's equipped item in the matching slot. Setup runs first and sets up the equipment detail.
 * While the widget is enabled, holding the hold-stack input shows the detail and releasing it
 * hides it. States are sent through the widget's dispatcher as TooltipExtraState flags cast to
 * UIEventMask.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Equipment;
using Oblelin.Game.Input;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Oblelin.Game.Storage;
using TMPro;
using Unity.Entities;
using UnityEngine;
using Game.Combat.Scripts.Equipment.Base;
using UnityEngine.InputSystem;

namespace Oblelin.Game.UI.Production
{
    public class ProductionItemTooltip : UIWidget, ISetupable<(ProductionConfig, Entity, ProductionProcessStatusUI.ProductionType)>, IUICustomEventProvider
    {
        /// <summary>
        /// Flags dispatched as extra UI states; AdditionalEvents exposes this type to the UI event
        /// system.
        /// </summary>
        [Serializable]
        public enum TooltipExtraState
        {
            ItemInsufficient = 1 << 19,
            Locked = 1 << 20,
            ShowEquipmentDetail = 1 << 21,
        }

        private static readonly System.Type _additionalEventType = typeof(TooltipExtraState);
        public System.Type AdditionalEvents => _additionalEventType;

        [Header("item basic info")]
        [SerializeField]
        private ItemViewDispatcher m_itemViewDispatcher;

        [SerializeField, Header("recipe")]
        private ListView m_recipeList;

        [SerializeField]
        private ItemCostUI m_costItemPrefab;

        [SerializeField, Header("unlock condition")]
        private TooltipRequirementView m_unlockConditionsListView;

        [SerializeField]
        [Header("craft point")]
        private TMP_Text m_requirePointText;

        [Header("equipment detail")]
        [SerializeField]
        private GameObject m_controlTip;


        [SerializeField]
        private EquipmentTooltip m_equipmentTooltip;

        private ProductionDataPack m_productionData;
        /// <summary>
        /// True only when the recipe's first result is equipment; gates the hold-to-show detail.
        /// </summary>
        private bool m_needEquipmentTooltip = false;

        /// <summary>
        /// Input handlers are attached only while enabled and removed in OnDisable, so a hidden
        /// tooltip ignores the hold input.
        /// </summary>
        private void OnEnable()
        {
            InputManager.UI.HoldStack.started += ShowEquipmentDetail;
            InputManager.UI.HoldStack.canceled += HideEquipmentDetail;
        }

        private void OnDisable()
        {
            InputManager.UI.HoldStack.started -= ShowEquipmentDetail;
            InputManager.UI.HoldStack.canceled -= HideEquipmentDetail;
        }

        private void ShowEquipmentDetail(InputAction.CallbackContext obj)
        {
            // Does nothing without an equipment tooltip component or an equipment result.
            if (m_equipmentTooltip && m_needEquipmentTooltip)
            {
                m_dispatcher.Dispatch((UIEventMask)TooltipExtraState.ShowEquipmentDetail, true);
            }
        }

        private void HideEquipmentDetail(InputAction.CallbackContext obj)
        {
            if (m_equipmentTooltip && m_needEquipmentTooltip)
            {
                m_dispatcher.Dispatch((UIEventMask)TooltipExtraState.ShowEquipmentDetail, false);
            }
        }

        /// <summary>
        /// Item3 selects the production type. For a recycler recipe that can be recycled and
        /// disassembled, the first result is shown and the result items are listed in the cost
        /// list. If it cannot be disassembled, the first required item is shown and the required
        /// items are listed. Other recipes with results show the first result and list the required
        /// items. Otherwise an empty item and no costs are shown.
        /// </summary>
        public void Setup((ProductionConfig, Entity, ProductionProcessStatusUI.ProductionType) data)
        {
            var productionType = data.Item3;
            m_dispatcher.SetState(data.Item3);
            
            ProductionConfig productionConfig = data.Item1;
            ItemQuantity resultItemInstance = ItemQuantity.Empty;
            IReadOnlyList<ItemQuantity> costItems = new List<ItemQuantity>();

            if (productionType == ProductionProcessStatusUI.ProductionType.Recycler && RecyclerHelper.CanRecycle(productionConfig))
            {
                if (productionConfig.CanBeDisassembled)
                {
                    resultItemInstance = productionConfig.FirstResultItem;
                    costItems = productionConfig.ResultItems;
                }
                else
                {
                    resultItemInstance = productionConfig.RequiredItems[0];
                    costItems = productionConfig.RequiredItems;
                }
            }
            else if(productionConfig.HasResultItems)
            {
                resultItemInstance = productionConfig.FirstResultItem;
                costItems = productionConfig.RequiredItems;
            }
            
            var itemConfig = resultItemInstance.Config;
            // This value is replaced by SetupProductionEquipmentDetail, which decides it from the
            // recipe's first result item.
            m_needEquipmentTooltip = itemConfig is EquipmentItemConfig;
            
            m_itemViewDispatcher.Setup(resultItemInstance);

            SetupProductionEquipmentDetail(productionConfig);

            // Runs after the equipment detail setup, so the hint follows the final flag.
            if (m_controlTip != null)
            {
                m_controlTip.SetActive(m_needEquipmentTooltip);
            }

            if (m_recipeList != null)
            {
                m_recipeList.Clear();
                // Becomes true if any cost item is missing from the warehouse; an empty cost list
                // leaves it false.
                bool insufficient = false;
                var storageSystem = InventorySystem.Instance.GetStorage(StorageType.Warehouse);

                foreach (var itemQuantity in costItems)
                {
                    m_recipeList.Add<ItemCostUI>(m_costItemPrefab).Setup(itemQuantity);
                    insufficient = insufficient || !storageSystem.Has(itemQuantity);
                }
                m_dispatcher.Dispatch((UIEventMask)TooltipExtraState.ItemInsufficient, insufficient);
            }

            var locked = !productionConfig.UnlockRequirements.AreAllRequirementsMet(productionConfig.Id);
            m_dispatcher.Dispatch((UIEventMask)TooltipExtraState.Locked, locked);
            if (locked)
            {
                m_unlockConditionsListView.ShowInstant();
                m_unlockConditionsListView.Setup(productionConfig.UnlockRequirements);
            }
            else
            {
                m_unlockConditionsListView.HideInstant();
            }
            
            // Item2 is the building entity, passed so the required points can depend on it.
            int requiredPoint = ProductionHelper.GetRequiredProduction(productionConfig, data.Item2);
            m_requirePointText.text = requiredPoint.ToString();
        }

        /// <summary>
        /// Resets the equipment flag and hides the detail unless the first result is equipment and
        /// an equipment tooltip exists. In that case it builds comparison data against the player's
        /// item in the related slot. The compare flag is true only when that item is not Empty.
        /// </summary>
        private void SetupProductionEquipmentDetail(ProductionConfig productionConfig)
        {
            m_needEquipmentTooltip = false;

            if (!productionConfig.HasResultItems)
            {
                m_dispatcher.Dispatch((UIEventMask)TooltipExtraState.ShowEquipmentDetail, false);
                return;
            }

            var resultInstance = productionConfig.FirstResultItem;
            m_needEquipmentTooltip = resultInstance.Config is EquipmentItemConfig;
            if (!m_needEquipmentTooltip || !m_equipmentTooltip)
            {
                m_dispatcher.Dispatch((UIEventMask)TooltipExtraState.ShowEquipmentDetail, false);
                return;
            }

            var playerEntity = GameData.Instance.PlayerEntity;
            var comparedItem = ItemStackInstance.Empty;

            if (EquipmentAssignSystem.Instance.TryGetRelatedSlotForEquipmentConfig(resultInstance.Config as EquipmentItemConfig, out EquipmentSlot slot))
            {
                comparedItem = EquipmentAssignSystem.Instance.GetEquippedItemInstance(playerEntity, slot);
            }

            var equipmentTooltipData = new EquipmentTooltipUIData(playerEntity,
                new ItemStackInstance(resultInstance), comparedItem, comparedItem != ItemStackInstance.Empty);
            
            m_equipmentTooltip.Setup(equipmentTooltipData);

            // If the hold input is already held, the detail opens at once instead of waiting for
            // the next press.
            var showDetails = InputManager.UI.HoldStack.phase == InputActionPhase.Performed;
            m_dispatcher.Dispatch((UIEventMask)TooltipExtraState.ShowEquipmentDetail, showDetails);
        }
    }
}
