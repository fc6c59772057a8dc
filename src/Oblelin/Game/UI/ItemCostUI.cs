/*
 * Cost line for one item: icon, rarity colour, name, required and available amounts, and states
 * for a shortfall and a manual highlight. Setup(ItemQuantity) looks up the warehouse quantity and
 * passes it to the three-argument Setup, which does the drawing. The stored item lets enabling and
 * warehouse add or remove events redraw with fresh stock. Calling the three-argument overload
 * directly stores nothing, so those redraws do not cover it.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class ItemCostUI : MonoBehaviour, IUICustomEventProvider
    {
        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private Image m_itemIcon;
        [SerializeField] private TMP_Text m_itemNameTMP;
        [SerializeField] private Image m_rarityIcon;
        [SerializeField] private TMP_Text m_availableAmountText;
        [SerializeField] private TMP_Text m_requireAmountText;
        [SerializeField] private TooltipElement m_tooltipElement;

        private ItemQuantity m_item = ItemQuantity.Empty;

        UIEventDispatcher IUIEventProvider.LinkedDispatcher { get { return m_dispatcher; } }
        private static readonly Type _additionalEventType = typeof(CostState);
        public Type AdditionalEvents => _additionalEventType;

        public void Setup(ItemQuantity item)
        {
            m_item = item;
            // An empty item is stored but nothing is drawn, so the previous display stays. Later
            // events then return here without redrawing.
            if (m_item == ItemQuantity.Empty)
            {
                return;
            }

            // Only warehouse storage is counted as available.
            var availableAmount = InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(item.ItemID.IfItemConfigIdMatch());
            Setup(item.Config, item.Quantity, availableAmount);

            // This sets the name again and replaces the tooltip binder, so the tooltip gets the
            // item's config instead of the one-count quantity bound by the overload.
            if (m_itemNameTMP != null)
            {
                m_itemNameTMP.text = item.Config.ItemName;
            }

            if (m_tooltipElement != null)
            {
                m_tooltipElement.SetBinder((go) => go.ISetup(item.Config));
            }
        }

        public void Setup(ItemConfig itemConfig, int required, int available)
        {
            m_itemIcon.sprite = itemConfig.ItemIcon;

            if (m_rarityIcon)
            {
                m_rarityIcon.color = GlobalUIConfig.Instance.GetItemRarityGlowColor(itemConfig.Rarity);
            }

            m_availableAmountText.text = available.ToString();
            m_requireAmountText.text = required.ToString();

            // The shortfall state is on only when strictly more is required. 5 required with 5
            // available is fine; 6 with 5 sets it.
            m_dispatcher.Dispatch((UIEventMask)CostState.ItemInsufficient, required > available);

            if (m_itemNameTMP != null)
            {
                m_itemNameTMP.text = itemConfig.ItemName;
            }

            if (m_tooltipElement != null)
            {
                m_tooltipElement.SetBinder((go) => go.ISetup(new ItemQuantity(itemConfig, 1)));
            }
        }

        public void ShowHighlight(bool highlight)
        {
            m_dispatcher.Dispatch((UIEventMask)CostState.HighlightManually, highlight);
        }

        private void OnItemChanged(StorageItemChangeData eventData)
        {
            // Any warehouse add or remove redraws this line, whichever item changed.
            Setup(m_item);
        }

        private void OnEnable()
        {
            // Redraws a stored item on re-enable, since warehouse events are not received while
            // disabled.
            if (m_item != ItemQuantity.Empty)
            {
                Setup(m_item);
            }

            EventBus.AddListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_ADDED, OnItemChanged);
            EventBus.AddListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_REMOVED, OnItemChanged);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_ADDED, OnItemChanged);
            EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_REMOVED, OnItemChanged);
        }

        /// <summary>
        /// Single high bits (2^19, 2^20), cast to UIEventMask when dispatched.
        /// </summary>
        [Serializable]
        public enum CostState
        {
            ItemInsufficient = 524288,
            HighlightManually = 1048576,
        }
    }
}
