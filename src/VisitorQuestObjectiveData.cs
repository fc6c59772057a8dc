/*
 * Completes a visitor quest objective when any visitor hire event fires, but only when the
 * configured type is HireVisitor. Other types register no listener at all. The listener is removed
 * on completion, or on destruction if the objective never completed.
 */
using Unity.Entities;
using Oblelin.Engine.Events;

public class VisitorQuestObjectiveData : QuestObjectiveData
{
    private VisitorQuestObjectiveConfig m_visitorQuestObjectiveConfig;

    public VisitorQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        m_questObjectiveConfig = m_visitorQuestObjectiveConfig = (VisitorQuestObjectiveConfig)questObjectiveConfig;

        if (m_visitorQuestObjectiveConfig.VisitorQuestObjectiveType == VisitorQuestObjectiveType.HireVisitor)
        {
            EventBus.AddListener<(Entity entity, VisitorHireType visitorHireType)>(VisitorEvents.HIRE, OnVisitorHired);
        }
    }

    public override void DestroyQuestObjectiveData()
    {
        // if we are destroying automatically/manually, we should unregister events
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed)
        {
            // This type check mirrors the one in the constructor, so only a listener that was
            // actually added is removed.
            if (m_visitorQuestObjectiveConfig.VisitorQuestObjectiveType == VisitorQuestObjectiveType.HireVisitor)
            {
                EventBus.RemoveListener<(Entity entity, VisitorHireType visitorHireType)>(VisitorEvents.HIRE, OnVisitorHired);
            }
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();

        if (m_visitorQuestObjectiveConfig.VisitorQuestObjectiveType == VisitorQuestObjectiveType.HireVisitor)
        {
            EventBus.RemoveListener<(Entity entity, VisitorHireType visitorHireType)>(VisitorEvents.HIRE, OnVisitorHired);
        }
    }

    /// <summary>
    /// Every hire completes the objective, whatever the entity or hire type in the event data.
    /// </summary>
    private void OnVisitorHired((Entity entity, VisitorHireType visitorHireType) eventData)
    {
        CompleteQuestObjective();
    }
}
