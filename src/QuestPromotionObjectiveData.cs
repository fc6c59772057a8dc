/*
 * Promotion objective that completes when a specific quest or quest objective is finished.
 * Depending on the configured type, registering subscribes to either the global quest-completed
 * event or the quest-objective-completed event, and unregistering removes the same one. Each
 * handler matches the incoming data by status and config id before calling
 * CompletePromotionObjective.
 */
using Oblelin.Engine.Events;

public class QuestPromotionObjectiveData : PromotionObjectiveData
{
    private QuestPromotionObjectiveConfig m_questPromotionObjectiveConfig;

    public QuestPromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig) : base(promotionObjectiveConfig)
    {
        m_questPromotionObjectiveConfig = (QuestPromotionObjectiveConfig)promotionObjectiveConfig;
    }

    protected override void RegisterEvents()
    {
        // A type outside these two cases registers no listener.
        switch (m_questPromotionObjectiveConfig.QuestPromotionObjectiveType)
        {
            case QuestPromotionObjectiveType.CompleteQuest:
                EventBus.AddListener<QuestData>(Oblelin.Game.Quest.QuestEvents.QUEST_COMPLETED, OnQuestCompleted);
                break;

            case QuestPromotionObjectiveType.CompleteQuestObjective:
                EventBus.AddListener<QuestObjectiveData>(Oblelin.Game.Quest.QuestEvents.QUESTOBJECTIVE_COMPLETED, OnQuestObjectiveCompleted);
                break;
        }
    }

    protected override void UnregisterEvents()
    {
        switch (m_questPromotionObjectiveConfig.QuestPromotionObjectiveType)
        {
            case QuestPromotionObjectiveType.CompleteQuest:
                EventBus.RemoveListener<QuestData>(Oblelin.Game.Quest.QuestEvents.QUEST_COMPLETED, OnQuestCompleted);
                break;

            case QuestPromotionObjectiveType.CompleteQuestObjective:
                EventBus.RemoveListener<QuestObjectiveData>(Oblelin.Game.Quest.QuestEvents.QUESTOBJECTIVE_COMPLETED, OnQuestObjectiveCompleted);
                break;
        }
    }

    private void OnQuestCompleted(QuestData questData)
    {
        // Both the status and the config id must match, and each handler reads only the config
        // that belongs to its type.
        if (questData.QuestStatus == QuestStatus.Completed && 
            m_questPromotionObjectiveConfig.QuestConfig.Id == questData.QuestConfig.Id)
        {
            CompletePromotionObjective();
        }
    }

    private void OnQuestObjectiveCompleted(QuestObjectiveData questObjectiveData)
    {
        if (questObjectiveData.QuestObjectiveStatus == QuestObjectiveStatus.Completed &&
            m_questPromotionObjectiveConfig.QuestObjectiveConfig.Id == questObjectiveData.QuestObjectiveConfig.Id)
        {
            CompletePromotionObjective();
        }
    }
}
