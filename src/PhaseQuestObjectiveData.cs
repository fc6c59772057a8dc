/*
 * Completes a phase objective on the first NEXT_DAY or CHANGE_PHASE event, depending on
 * PhaseQuestObjectiveType. These events carry no payload, so no filtering happens. The constructor
 * subscribes, completion unsubscribes, and DestroyQuestObjectiveData unsubscribes only if the
 * objective never completed.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Phase;

public class PhaseQuestObjectiveData : QuestObjectiveData
{
    private PhaseQuestObjectiveConfig m_phaseQuestObjectiveConfig;

    public PhaseQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        m_questObjectiveConfig = m_phaseQuestObjectiveConfig = (PhaseQuestObjectiveConfig)questObjectiveConfig;

        // Any other PhaseQuestObjectiveType value subscribes to nothing, so this class's handlers
        // can never complete such an objective.
        switch (m_phaseQuestObjectiveConfig.PhaseQuestObjectiveType)
        {
            case PhaseQuestObjectiveType.NextDay:
                EventBus.AddListener(PhaseEvents.NEXT_DAY, OnNextDay);
                break;
            case PhaseQuestObjectiveType.NextPhase:
                EventBus.AddListener(PhaseEvents.CHANGE_PHASE, OnNextPhase);
                break;
        }
    }

    public override void DestroyQuestObjectiveData()
    {
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed)
        {
            switch (m_phaseQuestObjectiveConfig.PhaseQuestObjectiveType)
            {
                case PhaseQuestObjectiveType.NextDay:
                    EventBus.RemoveListener(PhaseEvents.NEXT_DAY, OnNextDay);
                    break;
                case PhaseQuestObjectiveType.NextPhase:
                    EventBus.RemoveListener(PhaseEvents.CHANGE_PHASE, OnNextPhase);
                    break;
            }
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();

        // Mirrors the constructor's switch so that the same event and handler are removed; Destroy
        // relies on this and skips removal for completed objectives.
        switch (m_phaseQuestObjectiveConfig.PhaseQuestObjectiveType)
        {
            case PhaseQuestObjectiveType.NextDay:
                EventBus.RemoveListener(PhaseEvents.NEXT_DAY, OnNextDay);
                break;
            case PhaseQuestObjectiveType.NextPhase:
                EventBus.RemoveListener(PhaseEvents.CHANGE_PHASE, OnNextPhase);
                break;
        }
    }

    private void OnNextDay()
    {
        CompleteQuestObjective();
    }

    private void OnNextPhase()
    {
        CompleteQuestObjective();
    }
}
