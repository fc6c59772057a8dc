namespace Oblelin.Game.Item;

public enum ItemQuestObjectiveType
{
    HasItem,
    CraftItem,
    AddShopItem,
    HarvestItem,
    HasQuestItem,
    QueueItem,
    CompletePurchaseOrder,
}
