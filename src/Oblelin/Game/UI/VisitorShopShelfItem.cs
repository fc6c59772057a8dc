/*
 * One shelf slot in the visitor shop window. It is bound to an optional ItemQuantityRange and the
 * building entity. Refresh shows the item, the amount picker, the total price and a tooltip. When
 * the player confirms a new amount or right-clicks, the slot works out the change from the current
 * amount and raises OnShopCartItemAdded or OnShopCartItemRemoved for VisitorShopUI to carry out. A
 * cleared slot turns off its tooltip and equipment state.
 */
using System;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class VisitorShopShelfItem : ViewUI<(ItemQuantityRange? item, Entity building)>, 
        IUICustomEventProvider, IUIEventProvider
    {
        [SerializeField] UIEventDispatcher m_dispatcher;
        [SerializeField] ItemViewDispatcher m_itemViewDispatcher;
        [SerializeField] NumberRangeInputer m_numberRangeInput;
        [SerializeField] TextTarget m_price;
        [SerializeField] OblelinRightClickButton m_elementRightClickButton;
        [SerializeField] TooltipElement m_tooltipElement;
        
        /// <summary>
        /// Cached copy of the bound item, taken in Refresh. The amount deltas and ItemData read
        /// from it.
        /// </summary>
        ItemQuantityRange m_cartItem;
        
        public event Action<VisitorShopShelfItem, int> OnShopCartItemAdded;
        public event Action<VisitorShopShelfItem, int> OnShopCartItemRemoved;
        public Type AdditionalEvents => typeof(ShelfItemState);
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        public ItemQuantityRange ItemData => m_cartItem;

        /// <summary>
        /// True when the slot has no data at all or its data carries no item. Every input handler
        /// checks this before raising an event.
        /// </summary>
        public bool IsEmpty => !Data.item.HasValue || !HasData;

        /// <summary>
        /// Input subscriptions are added here and removed in OnDisable in matching pairs, so an
        /// inactive slot never raises cart events.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            m_numberRangeInput.OnNumberConfirm += OnNumberConfirm;
            m_elementRightClickButton.OnClick.AddListener(OnElementButtonRightClicked);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_numberRangeInput.OnNumberConfirm -= OnNumberConfirm;
            m_elementRightClickButton.OnClick.RemoveListener(OnElementButtonRightClicked);
        }

        /// <summary>
        /// Also drops the tooltip binder, so a cleared slot cannot show stale item details.
        /// </summary>
        protected override void OnClear(bool instant, IAnimationProcess process)
        {
            base.OnClear(instant, process);
            m_dispatcher.Dispatch(ShelfItemState.IsEquipment, false);
            m_tooltipElement.enabled = false;
            m_tooltipElement.SetBinder(null);
        }

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_cartItem = Data.item.Value;
            // Rebuilds a plain ItemQuantity from the range's config, current amount and level for
            // the shared item view.
            var quantity = new ItemQuantity(m_cartItem.Config, m_cartItem.CurrentAmount, m_cartItem.CurrentLevel);
            m_itemViewDispatcher.Setup(quantity);
            m_numberRangeInput.Setup(m_cartItem.MinAmount, m_cartItem.MaxAmount, m_cartItem.CurrentAmount);
            // Total price is unit price times the current amount, e.g. 12 per unit with 3 selected
            // shows 36.
            m_price.Set(Data.item.Value.CurrentUnitPrice * m_cartItem.CurrentAmount);
            m_dispatcher.Dispatch(ShelfItemState.IsEquipment, !IsEmpty && Data.item.Value.Config.ItemType == ItemType.Equipment);

            m_tooltipElement.enabled = true;
            // The binder runs when the tooltip object is built. It offers the item both with and
            // without the building, so whichever tooltip parts accept each data shape get set up.
            m_tooltipElement.SetBinder(go =>
            {
                go.ISetup((Data.item.Value.ExtractItemQuantity(), Data.building));
                go.ISetup(Data.item.Value.ExtractItemQuantity());
            });
        }

        /// <summary>
        /// Turns the absolute number the player confirmed into a delta. With current 3, confirming
        /// 5 raises Added with 2, confirming 1 raises Removed with 2, and confirming 3 raises
        /// nothing.
        /// </summary>
        void OnNumberConfirm(int numValue)
        {
            if (IsEmpty)
            {
                return;
            }

            int currentNum = m_cartItem.CurrentAmount;
            int targetNum = numValue;
            if (targetNum > currentNum)
            {
                OnShopCartItemAdded?.Invoke(this, targetNum - currentNum);
            }
            else if(targetNum < currentNum)
            {
                OnShopCartItemRemoved?.Invoke(this, currentNum - targetNum);
            }
        }

        /// <summary>
        /// Right-click removes the whole current amount in one event. An empty slot or a zero
        /// amount raises nothing.
        /// </summary>
        void OnElementButtonRightClicked()
        {
            if (IsEmpty || Data.item.Value.CurrentAmount == 0)
            {
                return;
            }

            int currentNum = m_cartItem.CurrentAmount;
            OnShopCartItemRemoved?.Invoke(this, currentNum);
        }
        
        enum ShelfItemState
        {
            IsEquipment = 524288,

        }
    }
}
