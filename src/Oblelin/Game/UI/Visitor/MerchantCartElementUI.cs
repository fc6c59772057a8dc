/*
 * Shows one cart row for an ItemQuantityRange and turns clicks and typed numbers into
 * amount-change requests. Refresh sends the extracted item quantity to every info view and to the
 * item view dispatcher, shows unit price times current amount, and sets the number input to the
 * min, max and current amounts. User input never writes to Data. A typed value, a left click and a
 * right click each raise OnShopCartItemAmountChanged with the current amount and a requested
 * amount, and the listener applies it. Input listeners and the tooltip binder are attached in
 * OnEnable and detached in OnDisable.
 */
using System;
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI.Visitor
{
    public class MerchantCartElementUI : ViewWidget<ItemQuantityRange>, IUICustomEventProvider
    {
        /// <summary>
        /// These flags are cast to UIEventMask and sent through m_dispatcher, and AdditionalEvents
        /// exposes this enum type alongside the dispatcher.
        /// </summary>
        public enum State
        {
            IsEquipment = 1 << 19,
            Sold = 1 << 20,
            Refresh = 1 << 21
        }

        private static readonly Type m_sellElementEventType = typeof(State);
        public Type AdditionalEvents => m_sellElementEventType;
        
        public event Action<MerchantCartElementUI, int, int> OnShopCartItemAmountChanged; // current, confirmed
        
        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private OblelinButton m_elementButton;
        [SerializeField] private OblelinRightClickButton m_elementRightClickButton;
        [SerializeField] private ViewUI<ItemQuantity>[] m_itemInfoView;
        [SerializeField] private ItemViewDispatcher m_itemViewDispatcher;
        [SerializeField] private TooltipElement m_itemTooltip;
        [SerializeField] private NumberRangeInputer m_numberRangeInput;
        [SerializeField] private TextTarget m_totalPriceText;

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            var itemQuantityRange = Data;
            var itemQuantity = Data.ExtractItemQuantity();
            for (int i = 0, iMax = m_itemInfoView.Length; i < iMax; i++)
            {
                m_itemInfoView[i].Setup(itemQuantity);
            }

            // Both factors are widened to ulong before multiplying, so the product is computed in
            // 64 bits; for example 100000 × 50000 = 5,000,000,000, which would not fit in 32 bits.
            var totalPrice = (ulong)itemQuantityRange.CurrentUnitPrice * (ulong)itemQuantityRange.CurrentAmount;
            
            m_totalPriceText.Set(UITextUtils.ToRawCurrencyString(totalPrice));
            m_numberRangeInput.Setup(itemQuantityRange.MinAmount, itemQuantityRange.MaxAmount, itemQuantityRange.CurrentAmount);
            m_itemViewDispatcher.Setup(itemQuantity);
            // Each refresh clears Sold, so a row that gets new data does not keep a sold look set
            // earlier through SetSold.
            m_dispatcher.Dispatch((UIEventMask)(int)State.Sold, false, false);
            m_dispatcher.Dispatch((UIEventMask)(int)State.IsEquipment, itemQuantity.IsEquipment);
            // Refresh is triggered only after Sold and IsEquipment are set, so anything reacting
            // to it sees the new states.
            m_dispatcher.Trigger((UIEventMask)(int)State.Refresh);
        }

        public void SetSold(bool sold)
        {
            m_dispatcher.Dispatch((UIEventMask)(int)State.Sold, sold);
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();

            m_numberRangeInput.OnNumberConfirm += OnNumberConfirm;
            m_elementButton.OnClick.AddListener(OnElementButtonClicked);
            m_elementRightClickButton.OnClick.AddListener(OnElementButtonRightClicked);
            m_itemTooltip.SetBinder(SetupTooltipObject);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            m_numberRangeInput.OnNumberConfirm -= OnNumberConfirm;
            m_elementButton.OnClick.RemoveListener(OnElementButtonClicked);
            m_elementRightClickButton.OnClick.RemoveListener(OnElementButtonRightClicked);
            // Clearing the binder stops a disabled row from filling tooltip objects.
            m_itemTooltip.SetBinder(null);
        }

        private void OnNumberConfirm(int numValue)
        {
            // Passes the amount from before the edit and the confirmed number; Data is left for
            // the listener to update.
            OnShopCartItemAmountChanged?.Invoke(this, Data.CurrentAmount, numValue);
        }

        /// <summary>
        /// A left click requests one unit less, for example 3 becomes 2; at amount 0 the guard
        /// means no request is raised, so a negative amount is never asked for.
        /// </summary>
        private void OnElementButtonClicked()
        {
            var itemQuantityRange = Data;
            if (itemQuantityRange.CurrentAmount > 0)
            {
                OnShopCartItemAmountChanged?.Invoke(this, itemQuantityRange.CurrentAmount, itemQuantityRange.CurrentAmount - 1);
            }
        }
        
        /// <summary>
        /// A right click requests zero to drop the whole amount at once, and it is raised even when
        /// the amount is already 0.
        /// </summary>
        private void OnElementButtonRightClicked()
        {
            OnShopCartItemAmountChanged?.Invoke(this, Data.CurrentAmount, 0);
        }

        /// <summary>
        /// The tooltip object is filled with the quantity extracted from Data when the binder runs,
        /// so it reflects the latest amount rather than the one from the last Refresh.
        /// </summary>
        private void SetupTooltipObject(GameObject gameObject)
        {
            gameObject.ISetup(Data.ExtractItemQuantity());
        }
    }
}
