/// <summary>
/// Kinds of item quest objective, from holding items to completing purchase orders.
/// </summary>
public enum ItemQuestObjectiveType
{
    HasItem,
    HasQuestItem,
    CraftItem,
    QueueItem,
    HarvestItem,
    AddShopItem,
    CompletePurchaseOrder
}
