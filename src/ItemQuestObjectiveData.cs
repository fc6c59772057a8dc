/*
 * Tracks one item-based quest objective by subscribing to the inventory, harvest, production or
 * purchase-order events that match its configured ItemQuestObjectiveType, and turning matching
 * item quantities into completion progress. The constructor subscribes and
 * OnQuestObjectiveCompleted unsubscribes. DestroyQuestObjectiveData unsubscribes only while the
 * objective is still incomplete, so either path removes the listeners without a second removal.
 * Most handlers pass quantities through UpdateCompletionCount, which compares item ids and
 * completes the objective once the configured quantity is reached. The shop and purchase-order
 * handlers complete on any event. RetroactiveCompletionCheck inspects current storage contents so
 * that items already held also count.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Production;
using Oblelin.Game.Harvesting;
using Oblelin.Game.Item;
using Oblelin.Game.PurchaseOrder;
using Oblelin.Game.Storage;
using UnityEngine;

public class ItemQuestObjectiveData : QuestObjectiveData
{
    private ItemQuestObjectiveConfig m_itemQuestObjectiveConfig;

    public ItemQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        // Assigns both the base field and the typed field from one cast; a config of any other
        // type throws InvalidCastException here, before any listener is added.
        m_questObjectiveConfig = m_itemQuestObjectiveConfig = (ItemQuestObjectiveConfig)questObjectiveConfig;

        RegisterEvents();
    }

    public override void DestroyQuestObjectiveData()
    {
        // Completion has already removed the listeners in OnQuestObjectiveCompleted, so removal is
        // skipped for completed objectives.
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed)
        {
            UnregisterEvents();
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();

        UnregisterEvents();
    }

    private void RegisterEvents()
    {
        // HasItem listens to three sources (warehouse, fridge and harvest), so items arriving by
        // any of them count; each case here must be mirrored in UnregisterEvents with the same
        // event name, payload type and handler.
        switch (m_itemQuestObjectiveConfig.ItemQuestObjectiveType)
        {
            case ItemQuestObjectiveType.HasItem:
                EventBus.AddListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_ADDED, OnItemAdded);
                EventBus.AddListener<StorageItemChangeData>(StorageEvents.FRIDGE_ITEM_ADDED, OnItemAdded);
                EventBus.AddListener<IReadOnlyList<ItemQuantity>>(HarvesterEvents.HARVEST_ITEMS_COLLECTED, OnHarvestItemAdded);
                break;
            case ItemQuestObjectiveType.CraftItem:
                EventBus.AddListener<ItemQuantity>(ProductionEvents.ON_CRAFTED, OnCraftedItemAdd);
                break;
            case ItemQuestObjectiveType.AddShopItem:
                EventBus.AddListener<StorageItemChangeData>(StorageEvents.SHOP_ITEM_ADDED, OnShopItemAdded);
                break;
            case ItemQuestObjectiveType.HarvestItem:
                EventBus.AddListener<IReadOnlyList<ItemQuantity>>(HarvesterEvents.HARVEST_ITEMS_COLLECTED, OnHarvestItemAdded);
                break;
            case ItemQuestObjectiveType.HasQuestItem:
                EventBus.AddListener<StorageItemChangeData>(StorageEvents.QUEST_ITEM_ADDED, OnQuestItemAdded);
                break;
            case ItemQuestObjectiveType.QueueItem:
                EventBus.AddListener<ProductionEvents.AddEvent>(ProductionEvents.ON_ADDED, OnItemQueued);
                break;
            case ItemQuestObjectiveType.CompletePurchaseOrder:
                EventBus.AddListener<ItemQuantity[]>(PurchaseOrderEvents.PURCHASE_ORDER_CONSUMED_ITEMS, OnPurchaseOrderCompleted);
                break;
        }
    }

    private void UnregisterEvents()
    {
        switch (m_itemQuestObjectiveConfig.ItemQuestObjectiveType)
        {
            case ItemQuestObjectiveType.HasItem:
                EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_ADDED, OnItemAdded);
                EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.FRIDGE_ITEM_ADDED, OnItemAdded);
                EventBus.RemoveListener<IReadOnlyList<ItemQuantity>>(HarvesterEvents.HARVEST_ITEMS_COLLECTED, OnHarvestItemAdded);
                break;
            case ItemQuestObjectiveType.CraftItem:
                EventBus.RemoveListener<ItemQuantity>(ProductionEvents.ON_CRAFTED, OnCraftedItemAdd);
                break;
            case ItemQuestObjectiveType.AddShopItem:
                EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.SHOP_ITEM_ADDED, OnShopItemAdded);
                break;
            case ItemQuestObjectiveType.HarvestItem:
                EventBus.RemoveListener<IReadOnlyList<ItemQuantity>>(HarvesterEvents.HARVEST_ITEMS_COLLECTED, OnHarvestItemAdded);
                break;
            case ItemQuestObjectiveType.HasQuestItem:
                EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.QUEST_ITEM_ADDED, OnQuestItemAdded);
                break;
            case ItemQuestObjectiveType.QueueItem:
                EventBus.RemoveListener<ProductionEvents.AddEvent>(ProductionEvents.ON_ADDED, OnItemQueued);
                break;
            case ItemQuestObjectiveType.CompletePurchaseOrder:
                EventBus.RemoveListener<ItemQuantity[]>(PurchaseOrderEvents.PURCHASE_ORDER_CONSUMED_ITEMS, OnPurchaseOrderCompleted);
                break;
        }
    }

    /// <summary>
    /// Ignores items whose config Id differs from the objective's item. With a target Quantity of
    /// 5, a matching stack is passed to IncreaseCompletionCount, and the objective completes as
    /// soon as CompletionCount reaches 5 or more, so overshooting (6 of 5) still completes.
    /// </summary>
    private void UpdateCompletionCount(ItemQuantity itemQuantity)
    {
        if (m_itemQuestObjectiveConfig.Item.Config.Id == itemQuantity.Config.Id)
        {
            IncreaseCompletionCount(itemQuantity.Quantity);

            if (CompletionCount >= m_itemQuestObjectiveConfig.Item.Quantity)
            {
                CompleteQuestObjective();
            }
        }
    }

    /// <summary>
    /// Each changed entry's ChangedQuantity is checked separately, so one event carrying several
    /// item types advances only the entries that match.
    /// </summary>
    private void OnItemAdded(StorageItemChangeData eventData)
    {
        var changedItemsList = eventData.ItemList;

        var changedItemsCount = changedItemsList.Count;
        for (var i = 0; i < changedItemsCount; i++)
        {
            var changedItemData = changedItemsList[i];
            UpdateCompletionCount(changedItemData.ChangedQuantity);
        }
    }

    private void OnHarvestItemAdded(IReadOnlyList<ItemQuantity> harvestedItems)
    {
        foreach (var harvestedItem in harvestedItems)
        {
            UpdateCompletionCount(harvestedItem);
        }
    }

    private void OnCraftedItemAdd(ItemQuantity itemQuantity)
    {
        UpdateCompletionCount(itemQuantity);
    }

    /// <summary>
    /// Completes on any shop addition; the event data, including which item was added, is not
    /// examined.
    /// </summary>
    private void OnShopItemAdded(StorageItemChangeData eventData)
    {
        CompleteQuestObjective();
    }

    private void OnQuestItemAdded(StorageItemChangeData eventData)
    {
        var changedItemsList = eventData.ItemList;

        var changedItemsCount = changedItemsList.Count;
        for (var i = 0; i < changedItemsCount; i++)
        {
            var changedItemData = changedItemsList[i];
            UpdateCompletionCount(changedItemData.ChangedQuantity);
        }
    }

    /// <summary>
    /// By default counts the result items of the queued production config. With QueueItemType
    /// CheckRequiredItems it counts the required items instead, so queuing a recipe whose
    /// ingredients include the target item advances progress.
    /// </summary>
    private void OnItemQueued(ProductionEvents.AddEvent eventData)
    {
        var itemsToConsider = eventData.Config.ResultItems;
        if (m_itemQuestObjectiveConfig.QueueItemType == QueueItemType.CheckRequiredItems)
        {
            itemsToConsider = new List<ItemQuantity>(eventData.Config.RequiredItems);
        }

        foreach (var itemQuantity in itemsToConsider)
        {
            UpdateCompletionCount(itemQuantity);
        }
    }

    /// <summary>
    /// Counts items already in storage when the check runs; only HasItem and HasQuestItem have a
    /// retroactive check, and other types wait for events. Cuisine items are looked up in the
    /// Cantina storage, while all other HasItem items and quest items are looked up in the
    /// Warehouse.
    /// </summary>
    protected override void RetroactiveCompletionCheck()
    {
        switch (m_itemQuestObjectiveConfig.ItemQuestObjectiveType)
        {
            case ItemQuestObjectiveType.HasItem:
                if (m_itemQuestObjectiveConfig.Item.Config.ItemType == ItemType.Cuisine)
                {
                    var cantina = InventorySystem.Instance.GetStorage(StorageType.Cantina);
                    ItemCompletionCheck(cantina);
                    break;
                }
                var warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
                ItemCompletionCheck(warehouse);
                break;
            case ItemQuestObjectiveType.HasQuestItem:
                var questWarehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
                ItemCompletionCheck(questWarehouse);
                break;
        }
    }

    /// <summary>
    /// If the storage Has the full configured item quantity, the objective completes at once.
    /// Otherwise any partial amount matched by item config id is fed to UpdateCompletionCount; for
    /// example, holding 2 of 5 needed adds 2 to the count.
    /// </summary>
    private void ItemCompletionCheck(IStorage warehouse)
    {
        if (warehouse.Has(m_itemQuestObjectiveConfig.Item))
        {
            CompleteQuestObjective();
            return;
        }

        int localQuantity = warehouse.GetQuantity(StorageExtension.IfItemConfigIdMatch(m_itemQuestObjectiveConfig.Item.ItemID));
        if (localQuantity > 0)
            UpdateCompletionCount(new ItemQuantity(m_itemQuestObjectiveConfig.Item.Config, localQuantity));
    }

    /// <summary>
    /// The consumed items are ignored; any consumed purchase order completes the objective.
    /// </summary>
    private void OnPurchaseOrderCompleted(IEnumerable<ItemQuantity> items)
    {
        CompleteQuestObjective();
    }

    /// <summary>
    /// The progress total equals the configured item quantity, matching the threshold in
    /// UpdateCompletionCount.
    /// </summary>
    public override int MaxCompletionCount()
    {
        return m_itemQuestObjectiveConfig.Item.Quantity;
    }
}
