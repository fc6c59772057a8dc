/*
 * Adds up the stamina spent through the action point system and completes the objective once the
 * total reaches the configured amount. That same amount also serves as the progress maximum.
 * Completion removes the change listener, and teardown removes it only when completion has not
 * happened.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Character;

public class StaminaQuestObjectiveData : QuestObjectiveData
{
    StaminaQuestObjectiveConfig m_staminaQuestObjectiveConfig;

    public override int MaxCompletionCount()
    {
        return m_staminaQuestObjectiveConfig.StaminaAmount;
    }

    public StaminaQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig):base(questObjectiveConfig)
    {
        m_questObjectiveConfig
            =
            m_staminaQuestObjectiveConfig
                = (StaminaQuestObjectiveConfig) questObjectiveConfig;

        // Only the SpendStamina type subscribes to stamina changes.
        if (m_staminaQuestObjectiveConfig.StaminaQuestObjectiveType == StaminaQuestObjectiveType.SpendStamina)
        {
            EventBus.AddListener<ActionPointEvent.EventData>(ActionPointEvent.ON_CHANGED, OnStaminaChanged);
        }
    }
    
    public override void DestroyQuestObjectiveData()
    {
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed
            &&
            m_staminaQuestObjectiveConfig.StaminaQuestObjectiveType == StaminaQuestObjectiveType.SpendStamina)
        {
            EventBus.RemoveListener<ActionPointEvent.EventData>(ActionPointEvent.ON_CHANGED, OnStaminaChanged);
        }
    }
    
    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();
        if (m_staminaQuestObjectiveConfig.StaminaQuestObjectiveType == StaminaQuestObjectiveType.SpendStamina)
        {
            EventBus.RemoveListener<ActionPointEvent.EventData>(ActionPointEvent.ON_CHANGED, OnStaminaChanged);
        }
    }
    
    void OnStaminaChanged(ActionPointEvent.EventData actionPointEventData)
    {
        if (actionPointEventData.EventDataType == ActionPointEvent.EventType.Cost &&
            m_staminaQuestObjectiveConfig.StaminaQuestObjectiveType == StaminaQuestObjectiveType.SpendStamina)
        {
            // Cost is previous minus current stamina, cast to int: going from 10 to 7 adds 3, so
            // with a StaminaAmount of 10 the fourth such cost brings the total to 12 and completes
            // the objective.
            int staminaCost = (int) (actionPointEventData.PrevStamina - actionPointEventData.CurrentStamina);

            IncreaseCompletionCount(staminaCost);
        }
        
        // Checked on every change event, though only cost events raise the count.
        if (CompletionCount >= m_staminaQuestObjectiveConfig.StaminaAmount)
        {
            CompleteQuestObjective();
        }
    }
}
