/*
 * Tracks an item-donation objective. Progress mirrors how many of the required item are in the
 * warehouse, and it is refreshed whenever a warehouse add or remove event involves that item.
 * SubmitDonation is the manual step: if the warehouse holds at least the required quantity, it
 * removes that quantity and completes the objective. After completion, the count is pinned at the
 * required quantity.
 */
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;

public class ItemDonationPromotionObjectiveData : PromotionObjectiveData
{
    private ItemDonationPromotionObjectiveConfig m_donationItemConfig;
    public ItemQuantity RequiredItems => m_donationItemConfig.RequiredItems;

    /// <summary>
    /// Both the required count and MaxCompletionCount follow the config's quantity.
    /// </summary>
    public override int RequiredCompletionCount => RequiredItems.Quantity;

    public override int MaxCompletionCount => RequiredCompletionCount;

    /// <summary>
    /// Queries the warehouse on every read; nothing is cached.
    /// </summary>
    public int AvailableDonation => InventorySystem.Instance.GetStorage(StorageType.Warehouse)
        .GetQuantity(StorageExtension.IfItemConfigIdMatch(m_donationItemConfig.RequiredItems.ItemID));

    public ItemDonationPromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig) : base(promotionObjectiveConfig)
    {
        m_donationItemConfig = (ItemDonationPromotionObjectiveConfig)promotionObjectiveConfig;
    }

    public void SubmitDonation()
    {
        var warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
        // Example: with 10 required and 12 held, 10 are removed and the objective completes. With
        // 9 held, nothing happens and nothing reports the failure.
        if(warehouse.GetQuantity(StorageExtension.IfItemConfigIdMatch(m_donationItemConfig.RequiredItems.ItemID))
            >= RequiredCompletionCount)
        {
            warehouse.Remove(m_donationItemConfig.RequiredItems);
            
            // The count is set to the full quantity before completing, so progress reads as full
            // when completion runs.
            m_completionCount = RequiredCompletionCount;
            CompletePromotionObjective();
        }
    }

    protected override void RegisterEvents()
    {
        EventBus.AddListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_ADDED, OnWarehouseItemChanged);
        EventBus.AddListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_REMOVED, OnWarehouseItemChanged);
    }

    protected override void UnregisterEvents()
    {
        EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_ADDED, OnWarehouseItemChanged);
        EventBus.RemoveListener<StorageItemChangeData>(StorageEvents.WAREHOUSE_ITEM_REMOVED, OnWarehouseItemChanged);
    }

    protected override void OnPromotionObjectiveCompleted()
    {
        base.OnPromotionObjectiveCompleted();
        // After completion the count is held at the full required quantity.
        m_completionCount = RequiredCompletionCount;
    }

    private void OnWarehouseItemChanged(StorageItemChangeData storageItemChangeData)
    {
        var itemList = storageItemChangeData.ItemList;
        int count = itemList.Count;
        for (int i = 0; i < count; i++)
        {
            // Returns after the first matching entry, so an event refreshes the count at most once
            // even if it lists the item several times.
            if (itemList[i].ChangedQuantity.ItemID == m_donationItemConfig.RequiredItems.ItemID)
            {
                RefreshCompletionCount();
                return;
            }
        }
    }

    private void RefreshCompletionCount()
    {
        var warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
        // Uses the absolute warehouse quantity rather than the change in quantity, so progress
        // drops when the item is removed elsewhere.
        var count = warehouse.GetQuantity(StorageExtension.IfItemConfigIdMatch(m_donationItemConfig.RequiredItems.ItemID));
        SetCompletionCount(count);
    }
}
