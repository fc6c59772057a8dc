/*
 * Turns item gain and loss events from harvesting, production, loot, merchants, buildings,
 * fishing, interactions, cloning charges and purchase orders into popup entries in
 * m_popupElementListView. Each incoming ItemQuantity is merged into an entry that is already
 * showing or queued for the same item ID and direction; otherwise it becomes a new entry. A burst
 * of one item therefore shows as a single growing number. Notifications are dropped while the
 * end-of-day report or world map is current. Entries are cleared before a zone load and on most
 * screen changes.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Harvesting;
using Oblelin.Game.Interactions;
using Oblelin.Game.Item;
using Oblelin.Game.Loot;
using Oblelin.Game.Visitor;
using UnityEngine;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using Oblelin.Game.Fishing;
using Oblelin.Game.Production;
using Oblelin.Game.PurchaseOrder;
using Oblelin.Game.UI.WorldMap;
using Debug = UnityEngine.Debug;

namespace Oblelin.Game.UI
{
    public class ItemChangedNotification : UIWidget
    {
        /// <summary>
        /// Payload of one popup entry: the item and quantity, plus whether it was gained (true) or
        /// lost (false). Gains and losses of the same item stay separate entries.
        /// </summary>
        [Serializable]
        public struct ItemChangedData
        {
            public ItemQuantity ItemData;
            public bool IsObtained;

            public ItemChangedData(ItemQuantity item, bool isObtained)
            {
                ItemData = item;
                IsObtained = isObtained;
            }

            /// <summary>
            /// True when ItemData is empty or invalid per ItemUtils; the element checks this before
            /// displaying anything.
            /// </summary>
            public bool IsDataInvalid() => ItemUtils.IsEmptyOrInvalid(ItemData);
            public override string ToString()
            {
                var type =
                    IsObtained ? "obtained" : "remove";
                return $"{type}{ItemData}";
            }
        }

        [SerializeField] private NotificationPopupElementListView<ItemChangedData> m_popupElementListView;

        /// <summary>
        /// A harvest delivers a list, and each entry goes through OnItemAdded, which repeats the
        /// screen check per item.
        /// </summary>
        private void OnHarvestItemCollected(IReadOnlyList<ItemQuantity> harvestedItem)
        {
            if (!CanShowNotification()) return;
            for (int i = 0; i < harvestedItem.Count; i++)
            {
                OnItemAdded(harvestedItem[i]);
            }
        }

        /// <summary>
        /// Merges a gain into an existing entry when possible. Showing entries are searched before
        /// queued ones, and only an entry with IsObtained true and the same ItemID matches. Invalid
        /// or empty items are logged and ignored.
        /// </summary>
        private void OnItemAdded(ItemQuantity addedItem)
        {
            if (!CanShowNotification()) return;
            if (ItemUtils.IsEmptyOrInvalid(addedItem))
            {
                Debug.LogError($"added item {addedItem} is invalid for item change notification", gameObject);
                return;
            }

            if (m_popupElementListView.TryGetShowingData(
                    existData => existData.IsObtained && existData.ItemData.ItemID == addedItem.ItemID,
                    out var itemData) ||
                m_popupElementListView.TryGetQueuedData(
                    existData => existData.IsObtained && existData.ItemData.ItemID == addedItem.ItemID,
                    out itemData))
            {
                // Example: "+3" for an item is on screen and 2 more arrive. The found entry's
                // quantity becomes 3 + 2 = 5, and TryRefreshData replaces the old value with the
                // updated one. The popup then reads "+5" instead of a second popup appearing.
                var item = itemData.ItemData;
                item.Quantity += addedItem.Quantity;
                var updatedData = itemData;
                updatedData.ItemData = item;
                m_popupElementListView.TryRefreshData(itemData, updatedData);
            }
            else
            {
                m_popupElementListView.Add(new ItemChangedData(addedItem, true));
            }
        }

        /// <summary>
        /// Purchase orders report several consumed items at once, and each is handled as a single
        /// removal.
        /// </summary>
        private void OnItemsRemoved(IEnumerable<ItemQuantity> items)
        {
            if (!CanShowNotification()) return;
            foreach (var itemQuantity in items)
            {
                OnItemRemoved(itemQuantity);
            }
        }

        /// <summary>
        /// Mirrors OnItemAdded for losses, matching only entries with IsObtained false.
        /// </summary>
        private void OnItemRemoved(ItemQuantity removedItem)
        {
            if (!CanShowNotification()) return;
            if (ItemUtils.IsEmptyOrInvalid(removedItem))
            {
                Debug.LogError($"added item {removedItem} is invalid for item change notification", gameObject);
                return;
            }

            if (m_popupElementListView.TryGetShowingData(
                    existData => !existData.IsObtained && existData.ItemData.ItemID == removedItem.ItemID,
                    out var itemData) ||
                m_popupElementListView.TryGetQueuedData(
                    existData => !existData.IsObtained && existData.ItemData.ItemID == removedItem.ItemID,
                    out itemData))
            {
                // Removed quantities are also summed as positive numbers, and the minus sign comes
                // from IsObtained being false. Removing 4 and then 1 of an item shows one "-5"
                // entry.
                var item = itemData.ItemData;
                item.Quantity += removedItem.Quantity;
                var updatedData = itemData;
                updatedData.ItemData = item;
                m_popupElementListView.TryRefreshData(itemData, updatedData);
            }
            else
            {
                m_popupElementListView.Add(new ItemChangedData(removedItem, false));
            }
        }

        /// <summary>
        /// Empties both the waiting queue and the displayed entries.
        /// </summary>
        void Clear()
        {
            m_popupElementListView.ClearQueuedData();
            m_popupElementListView.RemoveAll();
        }

        void OnBeforeZoneLoad((Zone zone, ZoneLoadingParameters loadingParameters) _) => Clear();

        /// <summary>
        /// Any screen change clears the popups, except switching to the death screen, which leaves
        /// them as they are.
        /// </summary>
        private void OnUIScreenChanged(UIScreen nextScreen)
        {
            if (nextScreen is DeathScreenUI)
                return;

            if (nextScreen is EndOfDayReportUI)
            {
                m_popupElementListView.RemoveAll();
            }

            Clear();
        }

        /// <summary>
        /// Gate used by every handler: false while EndOfDayReportUI or WorldMapUI is UIManager's
        /// current screen. Events arriving then are dropped, not kept for later.
        /// </summary>
        bool CanShowNotification()
        {
            return !UIManager.IsCurrent<EndOfDayReportUI>() && !UIManager.IsCurrent<WorldMapUI>();
        }

        /// <summary>
        /// Several events share one handler. Added production items, returned production items,
        /// purchases, loot, returned building items and caught fish count as gains. Sales, consumed
        /// production inputs, items taken by interactions, building costs and cloning charges count
        /// as losses.
        /// </summary>
        private void OnEnable()
        {
            EventBus.AddListener<IReadOnlyList<ItemQuantity>>(HarvesterEvents.HARVEST_ITEMS_COLLECTED,
                OnHarvestItemCollected);
            EventBus.AddListener<ItemQuantity>(ProductionEvents.PRODUCTION_ITEM_ADD, OnItemAdded);
            EventBus.AddListener<ItemQuantity>(ProductionEvents.PRODUCTION_ITEM_RETURN, OnItemAdded);
            EventBus.AddListener<ItemQuantity>(LootEvents.LOOT_COLLECTED, OnItemAdded);
            EventBus.AddListener<ItemQuantity>(MerchantEvents.ON_PLAYER_BUY, OnItemAdded);
            EventBus.AddListener<ItemQuantity>(BuildingEvents.ON_BUILDING_REMOVED_ITEM_RETURNED, OnItemAdded);
            EventBus.AddListener<ItemQuantity>(FishingEvents.FISH_CAUGHT, OnItemAdded);
            EventBus.AddListener<ItemQuantity>(MerchantEvents.ON_PLAYER_SELL, OnItemRemoved);
            EventBus.AddListener<ItemQuantity>(ProductionEvents.PRODUCTION_ITEM_CONSUME, OnItemRemoved);
            EventBus.AddListener<ItemQuantity>(InteractionEvents.ON_INTERACTION_TAKE_ITEM, OnItemRemoved);
            EventBus.AddListener<ItemQuantity>(BuildingEvents.ON_BUILDING_BUILT_ITEM_CONSUMED, OnItemRemoved);
            EventBus.AddListener<ItemQuantity>(
                global::Game.General.Scripts.Building.CloningFacility.CloningEvents.ON_CHARING_DEDUCT_RESOURCE,
                OnItemRemoved);
            EventBus.AddListener<ItemQuantity[]>(PurchaseOrderEvents.PURCHASE_ORDER_CONSUMED_ITEMS, OnItemsRemoved);
            EventBus.AddListener<(Zone, ZoneLoadingParameters)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, OnBeforeZoneLoad);
            EventBus.AddListener<UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, OnUIScreenChanged);
        }

        /// <summary>
        /// Removes exactly the listeners OnEnable added, with matching event types and handlers, so
        /// a disabled widget receives none of them.
        /// </summary>
        private void OnDisable()
        {
            EventBus.RemoveListener<IReadOnlyList<ItemQuantity>>(HarvesterEvents.HARVEST_ITEMS_COLLECTED,
                OnHarvestItemCollected);
            EventBus.RemoveListener<ItemQuantity>(ProductionEvents.PRODUCTION_ITEM_ADD, OnItemAdded);
            EventBus.RemoveListener<ItemQuantity>(ProductionEvents.PRODUCTION_ITEM_RETURN, OnItemAdded);
            EventBus.RemoveListener<ItemQuantity>(LootEvents.LOOT_COLLECTED, OnItemAdded);
            EventBus.RemoveListener<ItemQuantity>(MerchantEvents.ON_PLAYER_BUY, OnItemAdded);
            EventBus.RemoveListener<ItemQuantity>(BuildingEvents.ON_BUILDING_REMOVED_ITEM_RETURNED, OnItemAdded);
            EventBus.RemoveListener<ItemQuantity>(FishingEvents.FISH_CAUGHT, OnItemAdded);
            EventBus.RemoveListener<ItemQuantity>(MerchantEvents.ON_PLAYER_SELL, OnItemRemoved);
            EventBus.RemoveListener<ItemQuantity>(ProductionEvents.PRODUCTION_ITEM_CONSUME, OnItemRemoved);
            EventBus.RemoveListener<ItemQuantity>(InteractionEvents.ON_INTERACTION_TAKE_ITEM, OnItemRemoved);
            EventBus.RemoveListener<ItemQuantity>(BuildingEvents.ON_BUILDING_BUILT_ITEM_CONSUMED, OnItemRemoved);
            EventBus.RemoveListener<ItemQuantity>(
                global::Game.General.Scripts.Building.CloningFacility.CloningEvents.ON_CHARING_DEDUCT_RESOURCE,
                OnItemRemoved);
            EventBus.RemoveListener<ItemQuantity[]>(PurchaseOrderEvents.PURCHASE_ORDER_CONSUMED_ITEMS, OnItemsRemoved);
            EventBus.RemoveListener<(Zone, ZoneLoadingParameters)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, OnBeforeZoneLoad);
            EventBus.RemoveListener<UIScreen>(UIEvents.ON_ACTIVE_SCREEN_CHANGED, OnUIScreenChanged);
        }
    }
}
