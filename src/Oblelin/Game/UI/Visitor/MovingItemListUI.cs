/*
 * Shows the sell list of an OblelinSellItemHelper as StorageMovingItemUI rows and keeps it in step
 * with the helper's add, remove, update, all-sold and clear events. Each event handler changes
 * only the affected rows, then resets the total price text and the clear and sell buttons. A
 * quantity a row reports goes through OnQuantityConfirm into the helper's AddToSellItem or
 * RemoveFromSellList, and the helper's events then redraw the rows. Sell and close are only
 * forwarded as events, while clear calls the helper directly. Helper subscriptions follow
 * OnDataSet and OnDataRelease, and button listeners follow OnEnable and OnDisable.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Visitor;
using UnityEngine;

namespace Oblelin.Game.UI.Visitor
{
    public class MovingItemListUI : ViewUI<OblelinSellItemHelper>
    {
        public event Action OnCloseButtonClicked;
        public event Action OnSellAllButtonClicked;
        public event Action OnClearButtonClicked;

        [SerializeField] private ListView m_listview;
        [SerializeField] private StorageMovingItemUI m_listElementPrefab;
        [SerializeField] private OblelinButton m_clearButton;
        [SerializeField] private OblelinButton m_sellButton;
        [SerializeField] private IntegerTextTarget m_totalPriceNumberText;
        [SerializeField] private OblelinButton m_closeButton;
        [SerializeField] private ScrollRectElementFocusHelper m_elementFocusHelper;
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // A full refresh rebuilds every row from the helper's current SellList rather than
            // applying single changes.
            OnSellListRefreshed();
        }
        
        protected override void OnDataSet(OblelinSellItemHelper data)
        {
            base.OnDataSet(data);
            // These pair with the removals in OnDataRelease, so a helper swapped out by new data
            // stops driving this list.
            data.OnSellItemAdded += OnSellItemAdded;
            data.OnSellItemRemoved += OnSellItemRemoved;
            data.OnSellItemUpdated += OnSellItemUpdated;
            data.OnAllItemsSold += OnAllItemsSold;
            data.OnSellListClear += OnSellListClear;
        }
        
        protected override void OnDataRelease(OblelinSellItemHelper data)
        {
            base.OnDataRelease(data);
            data.OnSellItemAdded -= OnSellItemAdded;
            data.OnSellItemRemoved -= OnSellItemRemoved;
            data.OnSellItemUpdated -= OnSellItemUpdated;
            data.OnAllItemsSold -= OnAllItemsSold;
            data.OnSellListClear -= OnSellListClear;
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            m_clearButton.OnClick.AddListener(NotifyClearButtonClicked);
            m_sellButton.OnClick.AddListener(NotifySellButtonClicked);
            m_closeButton.OnClick.AddListener(NotifyCloseButtonClicked);
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();
            m_clearButton.OnClick.RemoveListener(NotifyClearButtonClicked);
            m_sellButton.OnClick.RemoveListener(NotifySellButtonClicked);
            m_closeButton.OnClick.RemoveListener(NotifyCloseButtonClicked);
        }
        
        private void OnSellItemAdded(StorageMovingItem addedItem)
        {
            var newMovingItemUI = m_listview.Add(m_listElementPrefab); // 佈局moving item list
            // Each new row is subscribed to OnQuantityConfirm here, and every path that drops or
            // sells a row unsubscribes it first, so a row never reports twice.
            newMovingItemUI.Setup(addedItem);
            newMovingItemUI.OnQuantityConfirm += OnQuantityConfirm;
            m_totalPriceNumberText.SetInstant(Data.TotalPrice);
            UpdateButtonState();
            
            m_elementFocusHelper.FocusOnItem(newMovingItemUI.transform as RectTransform);
        }

        private void OnSellItemRemoved(StorageMovingItem removedItem)
        {
            // Rows are matched to the removed item by comparing Data with ==, and only the first
            // match is removed. The loop breaks right after Remove, so the shifted indices are
            // never read.
            var totalCount = m_listview.Count;
            for (int i = 0; i < totalCount; i++)
            {
                var element = m_listview[i] as StorageMovingItemUI;
                if (element != null && element.Data == removedItem)
                {
                    element.OnQuantityConfirm -= OnQuantityConfirm;
                    m_listview.Remove(element);
                    break;
                }
            }
            
            m_totalPriceNumberText.SetInstant(Data.TotalPrice);
            UpdateButtonState();
        }
        
        private void OnSellItemUpdated(StorageMovingItem updatedItem, bool isAddToSell)
        {
            var totalCount = m_listview.Count;
            for (int i = 0; i < totalCount; i++)
            {
                var element = m_listview[i] as StorageMovingItemUI;
                if (element != null && element.Data == updatedItem)
                {
                    element.Setup(updatedItem);
                    // Only updates that add to the sell list scroll the row into view, so
                    // decreases leave the scroll position alone.
                    if (isAddToSell)
                    {
                        m_elementFocusHelper.FocusOnItem(element.transform as RectTransform);
                    }
                    break;
                }
            }
            
            m_totalPriceNumberText.SetInstant(Data.TotalPrice);
            UpdateButtonState();
        }

        /// <summary>
        /// Rows are marked sold and lose their quantity subscription. OnSellListRefreshed then
        /// rebuilds the rows to match SellList as the helper holds it after the sale.
        /// </summary>
        private void OnAllItemsSold()
        {
            var totalCount = m_listview.Count;
            for (int i = 0; i < totalCount; i++)
            {
                var element = m_listview[i] as StorageMovingItemUI;
                if (element != null)
                {
                    element.OnQuantityConfirm -= OnQuantityConfirm;
                    element.SetSold(true);
                }
            }

            OnSellListRefreshed();
        }
        
        private void OnSellListClear()
        {
            // Subscriptions are removed before RemoveAll, since the rows themselves are no longer
            // reachable afterwards.
            var totalCount = m_listview.Count;
            for (int i = 0; i < totalCount; i++)
            {
                var element = m_listview[i] as StorageMovingItemUI;
                if (element != null)
                {
                    element.OnQuantityConfirm -= OnQuantityConfirm;
                }
            }

            m_listview.RemoveAll();
            
            m_totalPriceNumberText.SetInstant(Data.TotalPrice);
            UpdateButtonState();
        }

        /// <summary>
        /// Rebuilds by reusing existing rows. All rows are unsubscribed, rows are added or trimmed
        /// from the end until the counts match, and then each row is subscribed and set up in
        /// order. For example, 5 rows and 3 items removes indices 4 and 3 and then sets rows 0 to 2
        /// to items 0 to 2. Unsubscribing before subscribing leaves each row with exactly one
        /// handler.
        /// </summary>
        private void OnSellListRefreshed()
        {
            var sellItems = Data.SellList;
            var previousCount = m_listview.Count;
            for (int i = 0; i < previousCount; i++)
            {
                var element = m_listview[i] as StorageMovingItemUI;
                if (element != null)
                {
                    element.OnQuantityConfirm -= OnQuantityConfirm;
                }
            }

            var sellItemCount = sellItems.Count;
            // previousCount doubles as the running row count while rows are added or trimmed.
            for (; previousCount < sellItemCount; previousCount++)
            {
                m_listview.Add(m_listElementPrefab);
            }
            for (; previousCount > sellItemCount; previousCount--)
            {
                m_listview.RemoveAt(previousCount - 1);
            }

            for (int i = 0; i < sellItemCount; i++)
            {
                var element = m_listview[i] as StorageMovingItemUI;
                if (element != null)
                {
                    element.OnQuantityConfirm += OnQuantityConfirm;
                    element.Setup(sellItems[i]);
                }
            }

            m_totalPriceNumberText.SetInstant(Data.TotalPrice);
            UpdateButtonState();
        }

        /// <summary>
        /// A row reports a target quantity, and its difference from the row's current quantity
        /// picks the direction. For example, a row holding 5 that confirms 8 calls AddToSellItem
        /// with 3, and one that confirms 2 calls RemoveFromSellList with quantity 3 of that config.
        /// A difference of 0 goes to the remove branch with quantity 0.
        /// </summary>
        private void OnQuantityConfirm(StorageMovingItemUI tempMovingItemUI, int quantity)
        {
            var tempQuantity = quantity - tempMovingItemUI.Data.Quantity;
            
            if (tempQuantity > 0)
            {
                Data.AddToSellItem(tempMovingItemUI.Data, tempQuantity);    
            }
            else
            {
                Data.RemoveFromSellList(new Item.ItemQuantity(tempMovingItemUI.Data.Config, Mathf.Abs(tempQuantity)));
            }
        }
        
        private void NotifyClearButtonClicked()
        {
            Data.ClearList();
        }
        
        private void NotifySellButtonClicked()
        {
            OnSellAllButtonClicked?.Invoke();
        }

        private void NotifyCloseButtonClicked()
        {
            OnCloseButtonClicked?.Invoke();
        }

        /// <summary>
        /// Clear and sell can be pressed only while the helper's sell list has at least one entry.
        /// </summary>
        private void UpdateButtonState()
        {
            var hasData = Data.SellList.Count > 0;
            m_clearButton.Interactable = hasData;
            m_sellButton.Interactable = hasData;
        }
    }
}
