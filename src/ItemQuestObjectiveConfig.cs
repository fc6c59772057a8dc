/*
 * Editor asset for an item objective: ItemQuestObjectiveType, a QueueItemType and an ItemQuantity
 * describe the goal, and SelfCreate builds the ItemQuestObjectiveData that reads them.
 */
using Oblelin.Game.Item;
using UnityEngine;

[CreateAssetMenu(fileName = "ItemQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/ItemQuestObjectiveConfig")]
public class ItemQuestObjectiveConfig : QuestObjectiveConfig
{        
    [SerializeField]
    private ItemQuestObjectiveType      m_itemQuestObjectiveType;
    [SerializeField]
    private QueueItemType               m_queueItemType;
    [SerializeField]
    private ItemQuantity                m_item;

    public ItemQuestObjectiveType ItemQuestObjectiveType { get => m_itemQuestObjectiveType; }
    public QueueItemType QueueItemType { get => m_queueItemType; }
    public ItemQuantity Item { get => m_item; }

    /// <summary>
    /// True for every objective type except AddShopItem and CompletePurchaseOrder.
    /// </summary>
    private bool IsNonShopType()
    {
        return m_itemQuestObjectiveType != ItemQuestObjectiveType.AddShopItem
            && m_itemQuestObjectiveType != ItemQuestObjectiveType.CompletePurchaseOrder;
    }

    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new ItemQuestObjectiveData(questObjectiveConfig);
    }
}
