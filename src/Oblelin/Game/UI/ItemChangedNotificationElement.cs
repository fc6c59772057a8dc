/*
 * Displays one ItemChangedData as an item view plus a "+N" or "-N" amount, and signals the popup's
 * visuals through the two custom UI events in State.
 */
using System;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ItemChangedNotificationElement : NotificationPopupElement<ItemChangedNotification.ItemChangedData>,
        IUICustomEventProvider
    {
        enum State
        {
            IsObtainedItem = 524288,
            QuantityUpdated = 1048576
        }

        [SerializeField] private DataReceiver<ItemQuantity> m_itemUI;
        [SerializeField] private TextTarget m_itemAmountText;

        /// <summary>
        /// Exposed through AdditionalEvents so IUICustomEventProvider users can find the extra
        /// State events this element raises.
        /// </summary>
        private static readonly Type _additionalEvents = typeof(State);

        public Type AdditionalEvents => _additionalEvents;

        protected override void OnDataSet(ItemChangedNotification.ItemChangedData data)
        {
            // Invalid data is logged and the method returns before any view is set, leaving the
            // element's earlier content in place.
            if (data.IsDataInvalid())
            {
                Debug.LogError($"data_{data} is invalid for {nameof(ItemChangedNotificationElement)}",
                    gameObject);
                return;
            }

            m_itemUI.Setup(data.ItemData);
            m_itemAmountText.Set(data.IsObtained
                ? $"+{data.ItemData.Quantity}"
                : $"-{data.ItemData.Quantity}");

            // Dispatches IsObtainedItem with the gain flag so visuals can differ for gains and
            // losses, then fires QuantityUpdated as a trigger.
            m_dispatcher.Dispatch((UIEventMask)State.IsObtainedItem, data.IsObtained);

            m_dispatcher.Trigger((UIEventMask)State.QuantityUpdated);
        }

        protected override void OnDataRelease(ItemChangedNotification.ItemChangedData data)
        {
        }
    }
}
