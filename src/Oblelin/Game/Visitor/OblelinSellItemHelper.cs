/*
 * Runs a selling session over a player storage without changing it until the sale. A proxy clone
 * of the source is what StorageMovingItem entries draw from, so moving items to the sell list only
 * lowers proxy stacks. Source additions and removals are mirrored into the proxy through event
 * handlers. SellAll pays the total, removes the recorded stacks from the real source and
 * dispatches one sell event per entry. ClearList and RemoveFromSellList hand quantities back to
 * the proxy and re-sort it when a sorter was given; Dispose unhooks the source events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;

namespace Oblelin.Game.Visitor
{
    public class OblelinSellItemHelper : IDisposable
    {
        private IStorage m_sourceStorage;
        private IStorage m_proxyStorage;
        /// <summary>
        /// Optional; when null the proxy keeps the clone's order and is never sorted.
        /// </summary>
        private IComparer<ItemStackInstance> m_sorter;

        /// <summary>
        /// At most one entry per config id for non-equipment, and one entry per piece for
        /// equipment.
        /// </summary>
        private List<StorageMovingItem> m_movingList = new List<StorageMovingItem>();

        public IReadOnlyList<StorageMovingItem> SellList => m_movingList;
        public IStorage ProxyStorage => m_proxyStorage;

        public event Action OnAllItemsSold;
        public event Action OnSellListClear;
        public event Action<StorageMovingItem, bool> OnSellItemUpdated;
        public event Action<StorageMovingItem> OnSellItemAdded;
        public event Action<StorageMovingItem> OnSellItemRemoved;

        /// <summary>
        /// Sums quantity times unit price over entries, e.g. 4 at 10 plus 1 at 25 gives 65.
        /// </summary>
        public int TotalPrice
        {
            get
            {
                int toReturn = 0;
                for (int i = 0; i < m_movingList.Count; i++)
                {
                    toReturn += m_movingList[i].Quantity * m_movingList[i].UnitPrice;
                }
                return toReturn;
            }
        }

        /// <summary>
        /// Handlers are attached before the clone is taken, then the proxy is sorted once if a
        /// sorter was given.
        /// </summary>
        public OblelinSellItemHelper(IStorage source, IComparer<ItemStackInstance> proxySorter = null)
        {
            m_sourceStorage = source;
            m_sorter = proxySorter;
            m_movingList = new List<StorageMovingItem>();

            m_sourceStorage.OnItemAdded += OnSourceStarogeItemAdded;
            m_sourceStorage.OnItemRemoved += OnSourceStarogeItemRemoved;
            m_proxyStorage = m_sourceStorage.Clone(false);

            if (m_sorter != null)
            {
                m_proxyStorage.Sort(m_sorter);
            }
        }

        /// <summary>
        /// Unhooks from the source and clears proxy listeners; both storages are set to null, so
        /// members that use them cannot work afterwards.
        /// </summary>
        public void Dispose()
        {
            m_proxyStorage.RemoveAllListener();
            m_proxyStorage = null;
            m_sourceStorage.OnItemAdded -= OnSourceStarogeItemAdded;
            m_sourceStorage.OnItemRemoved -= OnSourceStarogeItemRemoved;
            m_sourceStorage = null;
        }

        /// <summary>
        /// Sell all items in the moving list: add their price as money and remove them from source storage.
        /// </summary>
        public void SellAll()
        {
            // Money is added from the current entries before any removal takes place.
            MoneyHelper.TryAddMoney((ulong)TotalPrice);

            // Handlers are detached during removal because the proxy already lost these amounts
            // when they were moved. Left attached, OnSourceStarogeItemRemoved would take them from
            // the proxy a second time.
            m_sourceStorage.OnItemAdded -= OnSourceStarogeItemAdded;
            m_sourceStorage.OnItemRemoved -= OnSourceStarogeItemRemoved;

            for (int i = m_movingList.Count, j = 0; j < i; j++)
            {
                // The packs hold stack ids recorded from the proxy and are used here directly
                // against the source storage.
                var pack = m_movingList[j].AllInputs;
                for (int k = pack.Count, l = 0; l < k; l++)
                {
                    var input = pack[l];
                    m_sourceStorage.RemoveFrom(input.SourceStackId, input.InputAmount);
                }
                EventBus.Dispatch(MerchantEvents.ON_PLAYER_SELL, new ItemQuantity(m_movingList[j].Config, m_movingList[j].Quantity, m_movingList[j].ItemLevel));
            }

            m_sourceStorage.OnItemAdded += OnSourceStarogeItemAdded;
            m_sourceStorage.OnItemRemoved += OnSourceStarogeItemRemoved;

            m_movingList.Clear();
            OnAllItemsSold?.Invoke();
        }

        /// <summary>
        /// Transfer all items from the moving list back to source storage.
        /// </summary>
        public void ClearList()
        {
            // Each entry returns its full quantity to the proxy stacks it came from. The list is
            // then emptied and the proxy re-sorted, so returned stacks fall back into order.
            for (int i = m_movingList.Count, j = 0; j < i; j++)
            {
                var movingItem = m_movingList[j];
                movingItem.Return(movingItem.Quantity);
            }
            m_movingList.Clear();
            OnSellListClear?.Invoke();

            if (m_sorter != null)
            {
                m_proxyStorage.Sort(m_sorter);
            }
        }

        public void MoveToSellList(ItemStackInstance itemStackInstance)
        {
            MoveToSellList(itemStackInstance, itemStackInstance.Quantity);
        }

        /// <summary>
        /// Move an ItemStackInstance to the sell list.
        /// If different instance having this instance's config already exists in the sell list,
        /// it will join them together instead.
        /// </summary>
        public void MoveToSellList(ItemStackInstance from, int moveQuantity)
        {
            // Skips empty or invalid stacks and any stack not present in the proxy, so the
            // instance has to come from ProxyStorage.
            if (from.QuantityData.IsEmptyOrInvalid() || !m_proxyStorage.Has(from.InstanceID))
            {
                return;
            }

            // Only the first entry with the same config id is looked up; equipment never merges
            // and always gets fresh entries.
            int index = m_movingList.FindIndex(tempItem => tempItem.ItemConfigId == from.ItemConfigId);
            StorageMovingItem item;            
            if (index > -1 && !from.IsEquipment)
            {
                item = m_movingList[index];
                item.AddFromSource(from, moveQuantity);
                OnSellItemUpdated?.Invoke(item, true);
            }
            else
            {
                // Total of this config held in the proxy before the move, used as the new entry's
                // MaxQuantity.
                int min = m_proxyStorage.GetQuantity(from.ItemConfigId.IfItemConfigIdMatch());
                item = null;
                if (from.IsEquipment)
                {
                    // One entry per piece with min and max of 1, each taking a single unit from
                    // the same stack; moving 3 yields 3 entries and 3 added events.
                    for(int i = 0; i < moveQuantity; i++)
                    {
                        item = new StorageMovingItem(from.Config, from.CurrentLevel, m_proxyStorage, 1, 1);
                        item.AddFromSource(from, 1);
                        item.UnitPrice = CalculateCurrentItemUnitPrice(from.Config);
                        m_movingList.Add(item);
                        OnSellItemAdded?.Invoke(item);

                    }

                    return;
                }
                // The entry joins the list before AddFromSource draws from the stack, then is
                // announced once.
                item = new StorageMovingItem(from.Config, from.CurrentLevel, m_proxyStorage, 1, min);
                item.UnitPrice = CalculateCurrentItemUnitPrice(from.Config);
                m_movingList.Add(item);
                item.AddFromSource(from, moveQuantity);
                OnSellItemAdded?.Invoke(item);
            }
            
        }

        /// <summary>
        /// Transfer an amount of items back to source.
        /// </summary>
        public void RemoveFromSellList(ItemQuantity removeItem)
        {
            // Targets the first entry with the id and clamps the amount to what it holds. Asking
            // 10 from an entry of 4 returns 4 and removes the entry; asking 3 leaves 1 and raises
            // an update.
            int index = m_movingList.FindIndex(tempItem => tempItem.ItemConfigId == removeItem.ItemID);
            if (index < 0)
            {
                return;
            }

            var item = m_movingList[index];
            removeItem.Quantity = Mathf.Min(item.Quantity, removeItem.Quantity);
            bool isEmpty = item.Quantity == removeItem.Quantity;
            item.Return(removeItem.Quantity);

            if (m_sorter != null)
            {
                m_proxyStorage.Sort(m_sorter);
            }

            if (isEmpty)
            {
                m_movingList.RemoveAt(index);
                OnSellItemRemoved?.Invoke(item);
            }
            else
            {
                OnSellItemUpdated?.Invoke(item, false);
            }
        }

        public void AddToSellItem(StorageMovingItem sellItem, int quantity)
        {
            // Checks that the proxy holds this quantity of the config id before TakeFromSource
            // spreads the take over stacks.
            ItemQuantity itemToAdd = new ItemQuantity(sellItem.ItemConfigId, quantity);
            

            if (m_proxyStorage.Has(itemToAdd))
            {
                sellItem.TakeFromSource(quantity);
                OnSellItemUpdated?.Invoke(sellItem, true);
            }
        }

        /// <summary>
        /// Unit price of an item, taken from its cost.
        /// </summary>
        public int CalculateCurrentItemUnitPrice(ItemConfig itemConfig)
        {
            return itemConfig.Cost;
        }

        #region Callbacks

        /// <summary>
        /// Mirrors source additions into the proxy amount by amount, so newly gained items can be
        /// sold.
        /// </summary>
        private void OnSourceStarogeItemAdded(StorageItemChangeData eventData)
        {
            var itemList = eventData.ItemList;
            for (int i = itemList.Count, j = 0; j < i; j++)
            {
                var itemState = itemList[j];
                m_proxyStorage.Add(itemState.ChangedQuantity);
            }
        }

        /// <summary>
        /// Mirrors source removals, skipping any change the proxy cannot cover.
        /// </summary>
        private void OnSourceStarogeItemRemoved(StorageItemChangeData eventData)
        {
            var itemList = eventData.ItemList;
            for (int i = itemList.Count, j = 0; j < i; j++)
            {
                var itemState = itemList[j];
                if (m_proxyStorage.Has(itemState.ChangedQuantity))
                {
                    m_proxyStorage.Remove(itemState.ChangedQuantity);
                }
            }
        }

        #endregion
    }
}
