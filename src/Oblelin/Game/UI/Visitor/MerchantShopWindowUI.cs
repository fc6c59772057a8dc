/*
 * Modal shop window that mirrors a merchant helper: a list of items for sale and a shopping cart,
 * each kept in step with the helper through its events. Clicks and cart amount edits call back
 * into the helper, which changes its own state and then raises the events that update the lists.
 * Setup attaches a helper and rebuilds everything, and hiding disposes it. Each cart element's
 * amount-change handler is subscribed when the element is created and removed before the element
 * leaves the list.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Visitor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace Oblelin.Game.UI.Visitor
{
    public class MerchantShopWindowUI : UIModalWindow
    {
        [SerializeField] private OblelinButton m_exitButton;
        
        [SerializeField] private ListView m_sellItemListView;
        [SerializeField] private MerchantShopSellElementUI m_sellItemPrefab;
        
        [SerializeField] private ListView m_shoppingCartListView;
        [SerializeField] private MerchantCartElementUI m_shoppingCartElementPrefab;
        [SerializeField] private OblelinButton m_shoppingCartClearButton;
        [SerializeField] private ScrollRectElementFocusHelper m_elementFocusHelper;
        
        [SerializeField] private TextTarget m_totalPriceTextNumber;
        [SerializeField] private OblelinButton m_buyButton;

        /// <summary>
        /// Null before the first Setup and after hiding; handlers that read it assume a helper is
        /// set.
        /// </summary>
        private MartketMerchantHelper m_merchantHelper = null;

        public void Setup(MartketMerchantHelper merchantHelper)
        {
            // A previous helper is disposed before the new one's events are subscribed.
            if (m_merchantHelper != null)
            {
                m_merchantHelper.Dispose();
            }

            m_merchantHelper = merchantHelper;
            m_merchantHelper.OnCartItemAdded += OnCartItemAdded;
            m_merchantHelper.OnCartItemRemoved += OnCartItemRemoved;
            m_merchantHelper.OnCartItemUpdated += OnCartItemUpdated;
            m_merchantHelper.OnShoppingCartCleared += OnShoppingCartCleared;
            m_merchantHelper.OnSellListChanged += OnSellListChanged;
            m_merchantHelper.OnConfirmedBuy += OnConfirmedBuy;
            // Rebuilds both lists from the helper's current state, since its events only report
            // later changes.
            OnSellListChanged();
            ForceRefreshCartList();
            RefreshBuyButtonState();
        }

        private void OnCartItemAdded(ItemQuantityRange addedItem)
        {
            var shoppingList = m_merchantHelper.ShoppingCart;
            var element = m_shoppingCartListView.Add(m_shoppingCartElementPrefab);
            element.Setup(addedItem);
            element.OnShopCartItemAmountChanged += OnShopCartItemChanged;
            RefreshBuyButtonState();
            // Scrolls the cart so the newly added element is visible.
            m_elementFocusHelper.FocusOnItem(element.transform as RectTransform);
        }
        
        private void OnCartItemRemoved(int removedIndex)
        {
            // Relies on the cart list view holding elements in the same order as the helper's
            // cart, so the helper's index addresses the matching element.
            var element = m_shoppingCartListView[removedIndex] as MerchantCartElementUI;
            if (element != null)
            {
                element.OnShopCartItemAmountChanged -= OnShopCartItemChanged;
                m_shoppingCartListView.RemoveAt(removedIndex);
            }
            RefreshBuyButtonState();
        }
        
        private void OnCartItemUpdated(ItemQuantityRange updatedItem)
        {
            var count = m_shoppingCartListView.Count;
            for (int i = 0; i < count; i++)
            {
                var element = m_shoppingCartListView[i] as MerchantCartElementUI;
                
                if (element != null)
                {
                    if (element.Data.ItemConfigId == updatedItem.ItemConfigId)
                    {
                        // Compared before Setup overwrites the element's data: an amount going
                        // from 2 to 3 scrolls to the element, while 3 to 2 does not.
                        bool treatAsNewItem = element.Data.CurrentAmount < updatedItem.CurrentAmount;
                        element.Setup(updatedItem);
                        if (treatAsNewItem)
                        {
                            m_elementFocusHelper.FocusOnItem(element.transform as RectTransform);
                        }
                        return;
                    }
                }
            }
            RefreshBuyButtonState();
        }

        protected override void BeforeHidden()
        {
            base.BeforeHidden();
            if (m_merchantHelper != null)
            {
                m_merchantHelper.Dispose();
                m_merchantHelper = null;
            }
        }

        /// <summary>
        /// Button listeners are added on enable and removed on disable, so re-enabling the window
        /// never registers them twice.
        /// </summary>
        private void OnEnable()
        {
            m_buyButton.OnClick.AddListener(OnBuyButtonClicked);
            m_exitButton.OnClick.AddListener(RemoveWinodw);
            m_shoppingCartClearButton.OnClick.AddListener(OnShoppingCartClearButtonClicked);
        }

        private void OnDisable()
        {
            m_buyButton.OnClick.RemoveListener(OnBuyButtonClicked);
            m_exitButton.OnClick.RemoveListener(RemoveWinodw);
            m_shoppingCartClearButton.OnClick.RemoveListener(OnShoppingCartClearButtonClicked);
        }

        private void ForceRefreshCartList()
        {
            MerchantCartElementUI element = null;
            for (int i = 0; i < m_shoppingCartListView.Count; i++)
            {
                element = m_shoppingCartListView[i] as MerchantCartElementUI;
                if (element != null)
                {
                    // Handlers are detached before the elements are removed so that discarded
                    // elements no longer call into this window.
                    element.OnShopCartItemAmountChanged -= OnShopCartItemChanged;
                }
            }
            m_shoppingCartListView.RemoveAll(true);
            // The cart is then rebuilt in the helper's order, one element per cart entry.
            var shoppingList = m_merchantHelper.ShoppingCart;
            for (int i = 0; i < shoppingList.Count; i++)
            {
                element = m_shoppingCartListView.Add(m_shoppingCartElementPrefab, true);
                element.Setup(shoppingList[i]);
                element.OnShopCartItemAmountChanged += OnShopCartItemChanged;
            }
            RefreshBuyButtonState();
        }

        /// <summary>
        /// Reuses existing sell elements instead of recreating them: surplus ones are trimmed from
        /// the end, missing ones are appended, and then each element is set up from the item at its
        /// index. With 5 elements and 3 items, the last two are removed and elements 0 to 2 are
        /// refilled; with 3 elements and 5 items, two are added first.
        /// </summary>
        private void OnSellListChanged()
        {
            var itemQuantityList = m_merchantHelper.SellItemList;
            int count = itemQuantityList.Count;
            int elementCount = m_sellItemListView.Count;
            MerchantShopSellElementUI element = null;
            while (count < elementCount)
            {
                element = m_sellItemListView[elementCount - 1] as MerchantShopSellElementUI;
                // Click handlers are attached only when an element is created and detached when it
                // is removed, so a reused element keeps exactly one.
                element.OnElementClickedWithPointerID -= OnSellElementClicked;
                m_sellItemListView.Remove(element, false);
                elementCount = m_sellItemListView.Count;
            }
            while (count > elementCount)
            {
                element = m_sellItemListView.Add(m_sellItemPrefab);
                element.OnElementClickedWithPointerID += OnSellElementClicked;
                elementCount = m_sellItemListView.Count;
            }
            for (int i = 0; i < count; i++)
            {
                element = m_sellItemListView[i] as MerchantShopSellElementUI;
                element.Setup(itemQuantityList[i]);
            }
            RefreshBuyButtonState();
        }

        private void OnShoppingCartCleared()
        {
            var count = m_shoppingCartListView.Count;
            MerchantCartElementUI element = null;
            for (int i = 0; i < count; i++)
            {
                element = m_shoppingCartListView[i] as MerchantCartElementUI;
                if (element != null)
                {
                    element.OnShopCartItemAmountChanged -= OnShopCartItemChanged;
                }
            }
            m_shoppingCartListView.RemoveAll();
            RefreshBuyButtonState();
        }

        private void OnConfirmedBuy()
        {
            var count = m_shoppingCartListView.Count;
            MerchantCartElementUI element = null;
            for (int i = 0; i < count; i++)
            {
                element = m_shoppingCartListView[i] as MerchantCartElementUI;
                if (element != null)
                {
                    // Bought elements are marked sold before their handlers are detached and they
                    // are removed.
                    element.SetSold(true);
                    element.OnShopCartItemAmountChanged -= OnShopCartItemChanged;
                }
            }
            m_shoppingCartListView.RemoveAll();
            RefreshBuyButtonState();
        }

        private void RefreshBuyButtonState()
        {
            // Shows the helper's cart total and enables clearing only when the cart list is
            // non-empty; buying also needs enough money for that total.
            m_totalPriceTextNumber.Set(UITextUtils.ToRawCurrencyString(m_merchantHelper.CartTotalPrice));
            m_shoppingCartClearButton.Interactable = m_shoppingCartListView.Count > 0;
            m_buyButton.Interactable = m_shoppingCartListView.Count > 0 && MoneyHelper.HasEnoughMoney(m_merchantHelper.CartTotalPrice);
        }

        private void OnSellElementClicked(MerchantShopSellElementUI merchantShopSellElement, PointerEventData.InputButton pointer)
        {
            // Items with nothing left to sell are ignored.
            if (merchantShopSellElement.ItemData.Quantity == 0)
            {
                return;
            }
            // A right click adds the element's whole listed quantity to the cart; any other button
            // adds a single unit.
            if (PointerEventData.InputButton.Right == pointer)
            {
                m_merchantHelper.AddToCart(merchantShopSellElement.ItemData);
            }
            else
            {
                var item = merchantShopSellElement.ItemData;
                item.Quantity = 1;
                m_merchantHelper.AddToCart(item);
            }
        }

        /// <summary>
        /// Turns an amount edit into a delta for the helper: 5 to 2 removes 3 units, 2 to 5 adds 3,
        /// and an unchanged amount sends nothing.
        /// </summary>
        private void OnShopCartItemChanged(MerchantCartElementUI cartItem, int prevNum, int nextNum)
        {
            var item = new ItemQuantity(cartItem.Data.ItemConfigId, 0);
            if (prevNum > nextNum)
            {
                item.Quantity = prevNum - nextNum;
                m_merchantHelper.RemoveFromCart(item);
            }
            else if (prevNum < nextNum)
            {
                item.Quantity = nextNum - prevNum;
                m_merchantHelper.AddToCart(item);
            }
            RefreshBuyButtonState();
        }

        private void OnBuyButtonClicked()
        {
            // The window only requests the purchase; the cart list is emptied in OnConfirmedBuy
            // once the helper raises that event.
            m_merchantHelper.Buy();
        }

        private void OnShoppingCartClearButtonClicked()
        {
            // Cart elements are removed in OnShoppingCartCleared once the helper raises its
            // cleared event.
            m_merchantHelper.ClearShoppingCart();
        }
    }
}
