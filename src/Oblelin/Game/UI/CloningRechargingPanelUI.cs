using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Game.General.Scripts.Building.CloningFacility;
using TMPro;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class CloningRechargingPanelUI : UIWidget, IUICustomEventProvider
    {
        enum RechargingState
        {
            RechargingButtonAvailable   = 1 << 20,
            ResourcesEnough             = 1 << 21
        }

        [SerializeField]
        private Image m_chargeItemIcon;
        [SerializeField]
        private TextMeshProUGUI m_chargeItemName;
        [SerializeField]
        private TextMeshProUGUI m_chargeItemDescription;
        [SerializeField]
        private TextMeshProUGUI m_chargeItemCountCurrent;
        [SerializeField]
        private TextMeshProUGUI m_chargeItemCountMax;
        [SerializeField]
        private ListView m_requirementResourcesList;
        [SerializeField]
        private ItemCostUI m_itemCostPrefab;
        [SerializeField]
        private OblelinButton m_confirmButton;

        private Entity m_playerEntity;
        private CloningFacilitySystem m_cloningFacilitySystem;
        private CloningFacilityConfig m_cloningFacilityConfig;
        private CanvasGroup m_canvasGroup;

        public Type AdditionalEvents { get { return typeof(RechargingState); } }

        private void OnEnable()
        {
            m_canvasGroup = GetComponent<CanvasGroup>();
            m_confirmButton.OnClick.AddListener(ConfirmCharge);
        }

        private void OnDisable()
        {
            m_confirmButton.OnClick.RemoveListener(ConfirmCharge);
        }                

        public void Setup(Entity entity, CloningFacilitySystem cloningFacilitySystem)
        {
            m_playerEntity = entity;
            m_cloningFacilitySystem = cloningFacilitySystem;
            m_cloningFacilityConfig = GameConfiguration.Instance.CloningFacilityConfig;
        }

        public void ShowInfo(Entity entity)
        {
            m_chargeItemIcon.sprite = m_cloningFacilityConfig.ChargeItemIcon;
            m_chargeItemName.text = m_cloningFacilityConfig.ChargeItemName;
            m_chargeItemCountCurrent.text = $"{m_cloningFacilitySystem.GetCurrentCloningCharges()}";
            m_chargeItemCountMax.text = $"{m_cloningFacilitySystem.GetMaxCloningCharges()}";
            m_chargeItemDescription.text = m_cloningFacilityConfig.ChargeItemDescription;

            m_requirementResourcesList.Clear();
            foreach (ItemQuantity itemQuantity in m_cloningFacilityConfig.RequiredItems)
            {
                int currentAmount = InventorySystem.Instance.GetStorage(StorageType.Warehouse)
                                                            .GetQuantity(itemQuantity.ItemID.IfItemConfigIdMatch());
                m_requirementResourcesList.Add(m_itemCostPrefab).Setup(itemQuantity.Config, itemQuantity.Quantity, currentAmount);
            }

            var canCharge = CanCharge();
            bool haveResourcesForCharge = CloningFacilityHelper.CheckRequiredResourcesForCharge();
            m_confirmButton.Interactable = canCharge;
            m_dispatcher.Dispatch((UIEventMask)RechargingState.RechargingButtonAvailable, canCharge);
            m_dispatcher.Dispatch((UIEventMask)RechargingState.ResourcesEnough, haveResourcesForCharge);
        }

        private void ConfirmCharge()
        {
            if (!CanCharge())
                return;

            CloningFacilityHelper.DeductRequiredResourcesForCharge();
            m_cloningFacilitySystem.ChangeCloningCharges(1);
            EventBus.Dispatch(ProductionEvents.CLONING_CHARGE_CHANGED, m_playerEntity);
        }

        private bool CanCharge()
        {
            var cloningRechargeValue = 1;
            if (!CloningFacilityHelper.CheckRequiredResourcesForCharge())
                return false;
            if (!m_cloningFacilitySystem.CanAddCloningCharges(cloningRechargeValue))
                return false;

            return true;
        }
    }
}
