/*
 * Keeps a sorted, filtered copy of a storage's items for display and rebuilds it whenever the
 * storage adds or removes an item. OnItemListRefreshed fires after each rebuild, whether from a
 * storage change or from SetFilter. The filter is an item type mask, and a zero mask shows every
 * item. Sorting puts empty entries last and recyclable items before non-recyclable ones. Destroy
 * unsubscribes from the storage and is what stops the rebuilds.
 */
using System;
using System.Collections.Generic;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;


namespace Oblelin.Game.Production
{
    public class TempRecycleSourceController : IComparer<ItemQuantity>
    {
        public event Action OnItemListRefreshed;
        
        private IStorage m_inputSource;
        /// <summary>
        /// This is the one list that ListFowShow exposes; each rebuild clears and refills it in
        /// place, so readers keep a live view.
        /// </summary>
        private List<ItemQuantity> m_itemListFilted;

        public ItemTypeMask ItemTypeFilter { get; private set; }

        public IReadOnlyList<ItemQuantity> ListFowShow => m_itemListFilted;

        public TempRecycleSourceController(IStorage input)
        {
            m_inputSource = input;
            m_inputSource.OnItemAdded += OnInputSourceItemChanged;
            m_inputSource.OnItemRemoved += OnInputSourceItemChanged;
        
            m_itemListFilted = m_inputSource.GetAllItemCopy();
            m_itemListFilted.Sort(Compare);
            ItemTypeFilter = ItemTypeMask.DefaultInventoryUIMask;
        }

        public TempRecycleSourceController(IStorage input, ItemTypeMask initFilter)
        {
            m_inputSource = input;
            m_inputSource.OnItemAdded += OnInputSourceItemChanged;
            m_inputSource.OnItemRemoved += OnInputSourceItemChanged;
            // Setting the mask to all first stops SetFilter's same-mask check from returning
            // early, so it builds the filtered list.
            if (initFilter != ItemTypeMaskExtensions.ItemMasksAll)
            {
                m_itemListFilted = new List<ItemQuantity>();
                ItemTypeFilter = ItemTypeMaskExtensions.ItemMasksAll;
                SetFilter(initFilter);
            }
            else
            {
                ItemTypeFilter = initFilter;
                m_itemListFilted = m_inputSource.GetAllItemCopy();
                m_itemListFilted.Sort(Compare);
            }
        }

        public void SetFilter(ItemTypeMask itemType)
        {
            // An unchanged mask rebuilds nothing and raises no event.
            if (ItemTypeFilter == itemType)
            {
                return;
            }

            ItemTypeFilter = itemType;
            if (ItemTypeFilter == 0)
            {
                m_itemListFilted.Clear();
                m_itemListFilted.AddRange(m_inputSource.GetAllItemCopy());
                m_itemListFilted.Sort(Compare);
            }
            else
            {
                m_itemListFilted.Clear();
                var all = m_inputSource.GetAllItemCopy();
                // Keeps only items whose config item type is in the mask.
                m_itemListFilted.AddRange(all.FindAll(existItem => ItemTypeFilter.Has(existItem.Config.ItemType)));
                m_itemListFilted.Sort(Compare);

            }
            OnItemListRefreshed?.Invoke();
        }



        private void OnInputSourceItemChanged(StorageItemChangeData eventData)
        {
            m_itemListFilted.Clear();
            var all = m_inputSource.GetAllItemCopy();
            // As in SetFilter, a zero mask shows every item.
            m_itemListFilted.AddRange(all.FindAll(existItem => ItemTypeFilter == 0 || ItemTypeFilter.Has(existItem.Config.ItemType)));
            m_itemListFilted.Sort(Compare);

            OnItemListRefreshed?.Invoke();
        }

        public void Destroy()
        {
            m_inputSource.OnItemAdded -= OnInputSourceItemChanged;
            m_inputSource.OnItemRemoved -= OnInputSourceItemChanged;
            
            // Drops every subscriber of OnItemListRefreshed.
            OnItemListRefreshed = null;
        
            m_itemListFilted.Clear();
        }

        public int Compare(ItemQuantity lhs, ItemQuantity rhs)
        {
            // Empty entries sort after all non-empty ones.
            if (lhs.IsEmpty())
            {
                return rhs.IsEmpty() ? 0 : 1;
            }
            if (rhs.IsEmpty())
            {
                return -1;
            }
            // Two recyclable items are ordered by their configs, then by ascending quantity.
            if (RecyclerHelper.CanItemBeRecycled(lhs.ItemID) && RecyclerHelper.CanItemBeRecycled(rhs.ItemID))
            {
                var compare = lhs.Config.CompareTo(rhs.Config);
                if (compare == 0)
                {
                    // Equal quantities return 0.
                    if (lhs.Quantity < rhs.Quantity)
                    {
                        return -1;
                    }
                    return lhs.Quantity > rhs.Quantity ? 1 : 0;
                }
                return compare;
            }
            // Recyclable items come before non-recyclable ones; two non-recyclable items compare
            // equal, and because List.Sort is unstable their order can vary between rebuilds.
            if (RecyclerHelper.CanItemBeRecycled(lhs.ItemID) && !RecyclerHelper.CanItemBeRecycled(rhs.ItemID))
            {
                return -1;
            }
            return RecyclerHelper.CanItemBeRecycled(rhs.ItemID) ? 1 : 0;
        }
    }
}
