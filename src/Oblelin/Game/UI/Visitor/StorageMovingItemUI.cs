/*
 * Shows one row for a StorageMovingItem. Refresh sends the extracted item quantity to every info
 * view and to the item view dispatcher, shows quantity times unit price, sets the number input to
 * the min, max and current quantity, sets IsEquipment and clears Moved. Each user action is
 * reported as a target quantity through OnQuantityConfirm, either the typed value, one less, or
 * zero, and Data is never changed here. MovingItemListUI turns these targets into helper calls.
 * SetSold is the only place Moved is set to true, and it returns the dispatcher's Task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Visitor;
using UnityEngine;

namespace Oblelin.Game.UI.Visitor
{
    public class StorageMovingItemUI : ViewWidget<StorageMovingItem>, IUICustomEventProvider
    {
        /// <summary>
        /// These flags are cast to UIEventMask and sent through m_dispatcher, with their type
        /// exposed through AdditionalEvents.
        /// </summary>
        public enum State
        {
            IsEquipment = 1 << 19,
            Moved = 1 << 20,
            Refresh = 1 << 21,
        }
        private static readonly Type _additionalEvents = typeof(State);
        public Type AdditionalEvents => _additionalEvents;
        
        public event Action<StorageMovingItemUI, int> OnQuantityConfirm;
        
        [SerializeField] private UIEventDispatcher m_dispatcher;
        
        [SerializeField] private OblelinButton m_elementButton;
        [SerializeField] private OblelinRightClickButton m_elementRightClickButton;
        [SerializeField] private NumberRangeInputer m_numberRangeInput;
        
        [Header("item view")] 
        [SerializeField] private DataReceiver<ItemQuantity>[] m_infoViewArray;
        [SerializeField] private ItemViewDispatcher m_itemViewDispatcher;

        [SerializeField] private IntegerTextTarget m_totalPriceText;
        [SerializeField] private TooltipElement m_itemTooltip;
        
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;
        
        /// <summary>
        /// Null data is rejected here, and Refresh also returns early on null, so the views are
        /// never set up from a missing item.
        /// </summary>
        protected override bool IsValid(StorageMovingItem data)
        {
            return data != null;
        }

        public Task SetSold(bool sold, bool instant = false)
        {
            return m_dispatcher.Dispatch((UIEventMask)(int)State.Moved, sold, instant);
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            if (Data == null)
            {
                return;
            }
            
            var itemQuantity = Data.ExtractedItemQuantity;
            for (int i = 0, imax = m_infoViewArray.Length; i < imax; i++)
            {
                m_infoViewArray[i].Setup(itemQuantity);
            }

            // Shown total is quantity times unit price, for example 4 units at 25 gives 100.
            var totalPrice = itemQuantity.Quantity * Data.UnitPrice;
            
            m_totalPriceText.SetInstant(totalPrice);
            m_numberRangeInput.Setup(Data.MinQuantity, Data.MaxQuantity, itemQuantity.Quantity);
            
            m_itemViewDispatcher.Setup(itemQuantity);
            
            m_dispatcher.Dispatch((UIEventMask)(int)State.IsEquipment, itemQuantity.IsEquipment);
            // Each refresh clears Moved, so a reused row does not keep a sold look from a previous
            // item.
            m_dispatcher.Dispatch((UIEventMask)(int)State.Moved, false, false);
            // The Refresh trigger's task is added to the animation process, so the caller's
            // process covers it; the cart element does not add its trigger this way.
            process.Add(m_dispatcher.Trigger((UIEventMask)(int)State.Refresh));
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
        }
        
        private void OnNumberConfirm(int confirmedNumber)
        {
            OnQuantityConfirm?.Invoke(this, confirmedNumber);
        }

        private void OnElementButtonClicked()
        {
            // Requests one less than the current quantity with no check at zero, so a row at
            // quantity 0 reports -1. MovingItemListUI then computes a difference of -1 and removes
            // 1.
            var itemQuantity = Data.ExtractedItemQuantity;
            OnQuantityConfirm?.Invoke(this, itemQuantity.Quantity - 1);
        }

        private void OnElementButtonRightClicked()
        {
            // Zero asks MovingItemListUI to remove the row's whole quantity from the sell list.
            OnQuantityConfirm?.Invoke(this, 0);
        }

        private void SetupTooltipObject(GameObject gameObject)
        {
            // The tooltip object gets the quantity extracted from Data at the time the binder
            // runs.
            gameObject.ISetup(Data.ExtractedItemQuantity);
        }
    }
}
