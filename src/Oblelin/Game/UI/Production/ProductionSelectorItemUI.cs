/*
 * Drives one selectable entry in a production list. Setup stores the recipe, building and
 * production type, then shows the required production points and the first result item. It also
 * pushes three flags to the event dispatcher: locked, missing ingredients and preference
 * satisfied. While enabled, warehouse add and remove events re-run the ingredient check, and a
 * button click raises OnProductionItemClicked unless the entry is locked. The hover tooltip is
 * bound in Setup and unbound in Clear, and it is handed the same recipe, building and type tuple;
 * until Setup runs, the ingredient flag is dispatched as false.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using Oblelin.Game.Building.Cantina;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Oblelin.Game.Storage;
using TMPro;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI.Production
{
    public class ProductionSelectorItemUI : MonoBehaviour,
        ISetupable<(ProductionConfig productionConfig, Entity buildingEntity, ProductionProcessStatusUI.ProductionType productionType)>,
        IUICustomEventProvider,
        IUIEnumEventProvider<ProductionProcessStatusUI.ProductionType>
    {
        /// <summary>
        /// Extra UI states reported through the dispatcher; each value is a distinct single bit, is
        /// cast to UIEventMask when dispatched, and AdditionalEvents exposes this enum type.
        /// </summary>
        [Serializable]
        public enum ProductionSelectorItemState
        {
            Locked = 524288,
            ItemInsufficient = 1048576,
            PreferenceSatisfied = 2097152,
        }

        [SerializeField]
        private DataReceiver<ItemQuantity> m_itemUI;

        [SerializeField]
        private OblelinButton m_itemButton;

        [SerializeField]
        private TextMeshProUGUI m_productionPointText;

        [SerializeField]
        private UIEventDispatcher m_eventDispatcher;
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_eventDispatcher;

        [SerializeField]
        private TooltipElement m_hoverTooltipElement;

        public event Action<ProductionConfig> OnProductionItemClicked;

        private ProductionConfig m_productionConfig;
        private Entity m_buildingEntity;
        private ProductionProcessStatusUI.ProductionType m_productionType;
        private bool m_locked = false;

        /// <summary>
        /// Optional callback that gives a request priority for a recipe; only IsPreferenceSatisfied
        /// reads it, and a null callback makes that check false.
        /// </summary>
        private Func<ProductionConfig, int> m_requestPriorityFunc;

        public Type AdditionalEvents => _extraUIState;
        private static readonly Type _extraUIState = typeof(ProductionSelectorItemState);

        public RectTransform RectTransform => transform as RectTransform;

        /// <summary>
        /// Interface entry point; it runs the full setup without a priority callback, so the
        /// preference flag is dispatched as false.
        /// </summary>
        public void Setup((ProductionConfig productionConfig, Entity buildingEntity, ProductionProcessStatusUI.ProductionType productionType) data)
        {
            Setup(data, null);
        }

        public void Setup((ProductionConfig productionConfig, Entity buildingEntity, ProductionProcessStatusUI.ProductionType productionType) data,
            Func<ProductionConfig, int> requestPriorityFunc = null)
        {
            m_productionConfig = data.productionConfig;
            m_buildingEntity = data.buildingEntity;
            m_productionType = data.productionType;
            m_requestPriorityFunc = requestPriorityFunc;

            var itemQuantity = m_productionConfig.FirstResultItem;
            // Required production points depend on both the recipe and the building entity, so the
            // same recipe can show different numbers in different buildings.
            var productionPoint = ProductionHelper.GetRequiredProduction(m_productionConfig, m_buildingEntity);
            m_productionPointText.text = productionPoint.ToString();

            var isPreferenceSatisfied = IsPreferenceSatisfied();
            m_eventDispatcher.Dispatch((UIEventMask)ProductionSelectorItemState.PreferenceSatisfied, isPreferenceSatisfied);

            m_itemUI.Setup(itemQuantity);
            // Locked only when the recipe has unlock requirements and not all of them are met; a
            // recipe with no requirements is never locked.
            m_locked = (m_productionConfig.UnlockRequirements.HasRequirements
                && !m_productionConfig.UnlockRequirements.AreAllRequirementsMet(m_productionConfig.Id));

            // evaluate warehouse stock immediately
            OnWarehouseItemChanged(default);
            m_eventDispatcher.Dispatch((UIEventMask)ProductionSelectorItemState.Locked, m_locked, true);

            // The binder fills whatever tooltip object it is handed, using the fields this entry
            // holds at the moment it is called.
            m_hoverTooltipElement.SetBinder(SetupTooltipObject);
        }

        /// <summary>
        /// Drops click subscribers and the tooltip binder; the stored recipe and priority callback
        /// stay set.
        /// </summary>
        public void Clear()
        {
            OnProductionItemClicked = null;
            m_hoverTooltipElement.SetBinder(null);
        }

        private void SetupTooltipObject(GameObject tooltipObject)
        {
            // Leaves the tooltip untouched when Setup has not run yet.
            if (m_productionConfig != null)
            {
                var input = (m_productionConfig, m_buildingEntity, m_productionType);
                tooltipObject.ISetup(input);
            }
        }

        /// <summary>
        /// Listeners added here are removed in OnDisable, so a disabled entry ignores clicks and
        /// stock changes until it is enabled again.
        /// </summary>
        private void OnEnable()
        {
            m_itemButton.OnClick.AddListener(OnItemButtonClicked);

            EventBus.AddListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_ADDED, OnWarehouseItemChanged);
            EventBus.AddListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_REMOVED, OnWarehouseItemChanged);
        }

        private void OnDisable()
        {
            m_itemButton.OnClick.RemoveListener(OnItemButtonClicked);

            EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_ADDED, OnWarehouseItemChanged);
            EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_REMOVED, OnWarehouseItemChanged);
        }

        private void OnItemButtonClicked()
        {
            // A locked entry swallows the click: no event is raised and no flag is updated.
            if (m_locked)
            {
                return;
            }
            OnProductionItemClicked?.Invoke(m_productionConfig);

            // Re-checked after subscribers have handled the click, so the flag reflects any change
            // they made to what the priority callback returns.
            var isPreferenceSatisfied = IsPreferenceSatisfied();
            m_eventDispatcher.Dispatch((UIEventMask)ProductionSelectorItemState.PreferenceSatisfied, isPreferenceSatisfied, true);
        }

        /// <summary>
        /// The event payload is ignored, and every call rechecks all required items against the
        /// current warehouse; that is why Setup can pass default. Example: required items A and B,
        /// with the warehouse holding A but lacking B — the loop sets the flag at B, breaks, and
        /// ItemInsufficient is dispatched as true.
        /// </summary>
        private void OnWarehouseItemChanged(StorageItemChangeData eventData)
        {
            var warehouse = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);
            var billingInsufficient = false;
            if (m_productionConfig != null)
            {
                var requiredItem = m_productionConfig.RequiredItems;
                for (var i = 0; i < requiredItem.Count; i++)
                {
                    billingInsufficient |= !warehouse.Has(requiredItem[i]);
                    if (billingInsufficient)
                    {
                        break;
                    }
                }
            }

            m_eventDispatcher.Dispatch((UIEventMask)ProductionSelectorItemState.ItemInsufficient, billingInsufficient, true);
        }

        private bool IsPreferenceSatisfied()
        {
            // True only for dish recipes with a callback that returns zero or less; for example, a
            // priority of 0 or -1 counts as satisfied, and 1 does not.
            return m_productionConfig is DishConfig && m_requestPriorityFunc is not null && m_requestPriorityFunc(m_productionConfig) <= 0;
        }


        /// <summary>
        /// Releases the priority callback and click subscribers; unlike Clear, it leaves the
        /// tooltip binder set.
        /// </summary>
        public void Destroy()
        {
            m_requestPriorityFunc = null;
            OnProductionItemClicked = null;
        }
    }
}
