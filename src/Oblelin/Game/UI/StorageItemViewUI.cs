/*
 * Shows the filtered, sorted contents of one storage and keeps them current. A storage is attached
 * by Setup or SetStorage, which subscribe to its add and remove events. The mask selector chooses
 * an item type group, and each mask change or storage change rebuilds the list in RefreshShowList
 * and hands it to the list view. While the widget is shown, clicks and element setup from the list
 * view are forwarded as its own events. Hiding detaches the storage, so a storage must be set
 * again before the list can refresh.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Game.UI
{
    public class StorageItemViewUI : UIWidget
    {
        [SerializeField]
        private List<ItemTypeFlagsGroup> m_masksList = new(0);

        [SerializeField]
        private ItemListViewUI m_storageItemListViewUI = null;

        [SerializeField]
        private ItemMaskSelectorUI m_itemTypeMasksSelectorUI = null;

        /// <summary>
        /// Sort criteria combined into the comparer that ItemStackSorter builds.
        /// </summary>
        [SerializeField]
        private ItemCompareOptionPack[] m_itemSortOptions;
        private IComparer<ItemStackInstance> m_itemStackSorter;

        private Predicate<ItemStackInstance> m_itemInstanceFilter;

        /// <summary>
        /// Reused buffer that is cleared, refilled and sorted on each refresh and then handed to
        /// the list view.
        /// </summary>
        private readonly List<ItemStackInstance> m_itemList = new();

        private static readonly IReadOnlyList<ItemStackInstance> _emptyItemList = new List<ItemStackInstance>(0);

        public IStorage CurrentStorage { get; private set; }
        public event Action<ItemStackInstance, PointerEventData.InputButton> OnStorageItemClicked;
        public event Action<InventoryItemUI> OnStorageItemSetupFinish;

        public IComparer<ItemStackInstance> ItemStackSorter
        {
            get
            {
                // A new sorter is built on every read; with no options configured, the empty
                // sorter is used instead.
                if (m_itemSortOptions == null || m_itemSortOptions.Length == 0)
                {
                    m_itemStackSorter = StorageItemDefaultSorter.EmptySorter;
                }
                else
                {
                    m_itemStackSorter = new StorageItemDefaultSorter(new ItemComparerCombined(m_itemSortOptions));
                }

                return m_itemStackSorter;
            }
        }

        public void Setup(IStorage storage, IReadOnlyList<ItemTypeFlagsGroup> itemTypeFlagFilter,
                          Predicate<ItemStackInstance> itemInstanceFilter = null)
        {
            // Compared before SetStorage overwrites CurrentStorage. After a hide CurrentStorage is
            // null, so any storage counts as changed and the list is rebuilt.
            var storageChanged = CurrentStorage != storage;
            SetStorage(storage);
            m_masksList.Clear();
            m_masksList.AddRange(itemTypeFlagFilter);
            m_itemInstanceFilter = itemInstanceFilter;
            // Selecting the first group here already calls RefreshShowList through the mask event
            // while the view is shown, with the filter stored above.
            m_itemTypeMasksSelectorUI.Setup(m_masksList);
            if (storageChanged)
            {
                RefreshShowList();
            }
        }


        /// <summary>
        /// Like the other Setup, but it then selects the group whose mask equals itemTypeMask; the
        /// instance filter is not touched and stays as last set.
        /// </summary>
        public void Setup(IStorage storage, IReadOnlyList<ItemTypeFlagsGroup> filter, ItemTypeMask itemTypeMask)
        {
            var storageChanged = CurrentStorage != storage;
            SetStorage(storage);
            m_masksList.Clear();
            m_masksList.AddRange(filter);
            m_itemTypeMasksSelectorUI.Setup(m_masksList);
            // The first match wins; if no group matches, the selection made by the selector's
            // Setup stays.
            for (var i = 0; i < m_masksList.Count; ++i)
            {
                if (m_masksList[i].TypeMasks == itemTypeMask)
                {
                    m_itemTypeMasksSelectorUI.InnerSelectionList.Select(i);
                    break;
                }
            }

            if (storageChanged)
            {
                RefreshShowList();
            }
        }

        public void SetShowingItemTypeGroup(ItemTypeMask itemTypeMasks)
        {
            // Unknown masks are ignored, leaving the current group selected.
            int index = m_masksList.FindIndex(grp => grp.TypeMasks == itemTypeMasks);
            if (index < 0)
            {
                return;
            }

            m_itemTypeMasksSelectorUI.InnerSelectionList.Select(index, false);
        }

        public void SetStorage(IStorage storage)
        {
            // The previous storage's handlers are removed first so its events stop triggering
            // refreshes; the new storage is subscribed without a null check, so it must not be
            // null.
            if (CurrentStorage != null)
            {
                CurrentStorage.OnItemAdded -= OnItemAdded;
                CurrentStorage.OnItemRemoved -= OnItemRemoved;
            }

            CurrentStorage = storage;
            CurrentStorage.OnItemAdded += OnItemAdded;
            CurrentStorage.OnItemRemoved += OnItemRemoved;
        }

        public void Clear()
        {
            // The storage is detached before the shared empty list is shown, so no handler can
            // refill the list afterwards.
            if (CurrentStorage != null)
            {
                CurrentStorage.OnItemAdded -= OnItemAdded;
                CurrentStorage.OnItemRemoved -= OnItemRemoved;
                CurrentStorage = null;
            }

            m_storageItemListViewUI.Setup(_emptyItemList);
        }

        private void RefreshShowList()
        {
            // Without a storage nothing is rebuilt, and the list view keeps what it had.
            if (CurrentStorage == null)
            {
                return;
            }

            // The mask is read once, so the predicate uses the selection current at this refresh.
            ItemTypeMask filter = this.m_itemTypeMasksSelectorUI.CurrentSelectedMask;
            this.m_itemList.Clear();
            // An item is listed only if its type is in the selected mask, it is not recorded as
            // assigned equipment by instance ID, and it passes the optional caller filter; with no
            // filter, that last term is true.
            Predicate<ItemStackInstance> evaluator = ((item) =>
            {
                return StorageExtension
                    .IfItemTypeInMask(filter)(item) &&
                       !Singleton<Oblelin.Game.Equipment.EquipmentAssignSystem>.Instance.AssignedEquipment.ContainsKey(item.InstanceID) &&
                       (m_itemInstanceFilter == null || (m_itemInstanceFilter != null && m_itemInstanceFilter(item)));

            }
            );
            CurrentStorage.GetItemInstances(evaluator, this.m_itemList);

            // Sorting runs after filtering, so the comparer sees only listed items.
            m_itemList.Sort(this.ItemStackSorter);
            m_storageItemListViewUI.Setup(m_itemList);
        }

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            m_storageItemListViewUI.OnItemClicked += NotifyStorageItemClicked;
            m_storageItemListViewUI.OnItemSetupFinished += NotifyStorageItemSetupFinished;
            m_itemTypeMasksSelectorUI.OnCurrentSelectedMaskChanged += OnCurrentSelectedMaskChanged;
            // A storage set before showing is displayed now that the mask handler is attached.
            if (CurrentStorage != null)
            {
                RefreshShowList();
            }
        }

        protected override void OnHideBegin()
        {
            base.OnHideBegin();
            m_storageItemListViewUI.OnItemClicked -= NotifyStorageItemClicked;
            m_storageItemListViewUI.OnItemSetupFinished -= NotifyStorageItemSetupFinished;
            m_itemTypeMasksSelectorUI.OnCurrentSelectedMaskChanged -= OnCurrentSelectedMaskChanged;

            // Hiding drops the storage and its handlers; a later show refreshes nothing until
            // Setup or SetStorage supplies a storage again.
            if (CurrentStorage != null)
            {
                CurrentStorage.OnItemAdded -= OnItemAdded;
                CurrentStorage.OnItemRemoved -= OnItemRemoved;
                CurrentStorage = null;
            }
        }


        private void NotifyStorageItemClicked(ItemStackInstance clickedItem, PointerEventData.InputButton buttonIndex)
        {
            OnStorageItemClicked?.Invoke(clickedItem, buttonIndex);
        }

        private void NotifyStorageItemSetupFinished(InventoryItemUI inventoryItemUI)
        {
            OnStorageItemSetupFinish?.Invoke(inventoryItemUI);
        }

        private void OnCurrentSelectedMaskChanged(ItemTypeMask itemTypeMasks)
        {
            RefreshShowList();
        }

        /// <summary>
        /// Any add or remove rebuilds the whole list; the change data is not read.
        /// </summary>
        private void OnItemAdded(StorageItemChangeData eventData)
        {
            RefreshShowList();
        }

        private void OnItemRemoved(StorageItemChangeData eventData)
        {
            RefreshShowList();
        }
    }
}
