/*
 * Shows one merchant shop entry for an ItemQuantityRange. Refresh feeds the extracted quantity to
 * the icon receiver, sets Insufficient when that quantity is zero, shows the unit price, and binds
 * a tooltip that receives this element itself. MerchantShopSellElementTooltip reads the item back
 * through ItemData. Left and right clicks raise the same OnElementClickedWithPointerID event with
 * the matching button, so a single handler can tell them apart. Click listeners follow OnEnable
 * and OnDisable.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Game.UI.Visitor
{
    public class MerchantShopSellElementUI : ViewUI<ItemQuantityRange>, IUICustomEventProvider
    {
        public event Action<MerchantShopSellElementUI, PointerEventData.InputButton> OnElementClickedWithPointerID;
        
        private static readonly Type _additionalEvents = typeof(State);
        /// <summary>
        /// The enum is private, but its Type is exposed through AdditionalEvents so the dispatcher
        /// can resolve Insufficient.
        /// </summary>
        private enum State
        {
            Insufficient = 1 << 19,
        }

        [SerializeField] private UIEventDispatcher m_dispatcher;

        [SerializeField] private DataReceiver<ItemQuantity> m_itemUILogic; // base icon setup
        [SerializeField] private TextTarget m_priceText;
        [SerializeField] private OblelinButton m_button;
        [SerializeField] private OblelinRightClickButton m_rightClickButton;
        [SerializeField] private TooltipElement m_tooltipElement; // tooltip for item stats
        
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;
        
        /// <summary>
        /// Read from the icon receiver, so it holds the quantity from the last Refresh rather than
        /// recomputing it from Data.
        /// </summary>
        public ItemQuantity ItemData => m_itemUILogic.Data;
        
        public Type AdditionalEvents => _additionalEvents;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // refresh
            var totalPrice = Data.ExtractItemQuantity();
            m_itemUILogic.Setup(totalPrice);
            // Insufficient is true exactly when the extracted quantity is 0, which is also the
            // case the tooltip shows as out of stock.
            m_dispatcher.Dispatch((UIEventMask)(int)State.Insufficient, totalPrice.Quantity == 0);
            
            // price display
            m_priceText.Set(UITextUtils.ToRawCurrencyString(Data.CurrentUnitPrice));
            
            // tooltip
            m_tooltipElement.SetBinder((GameObject go) =>
            {
                go.ISetup(this);
            });
        }

        private void OnButtonClicked()
        {
            OnElementClickedWithPointerID?.Invoke(this, PointerEventData.InputButton.Left);
        }
        
        private void OnRightButtonClicked()
        {
            OnElementClickedWithPointerID?.Invoke(this, PointerEventData.InputButton.Right);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_button.OnClick.AddListener(OnButtonClicked);
            m_rightClickButton.OnClick.AddListener(OnRightButtonClicked);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_button.OnClick.RemoveListener(OnButtonClicked);
            m_rightClickButton.OnClick.RemoveListener(OnRightButtonClicked);
        }
    }
}
