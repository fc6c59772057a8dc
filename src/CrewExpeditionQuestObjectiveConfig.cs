/*
 * Defines a crew expedition quest objective whose serialized type selects one event: an expedition
 * starting, an expedition finishing, or expedition rewards being collected. The data object
 * subscribes to that event on construction and unsubscribes on completion or, if still incomplete,
 * when destroyed. Each handler completes the objective on its event, with finishing counting only
 * when the expedition succeeded.
 */
using Game.CrewExpedition;
using Oblelin.Engine.Events;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(CrewExpeditionQuestObjectiveConfig), menuName = "Oblelin/Config/Quests/" + nameof(CrewExpeditionQuestObjectiveConfig))]
public class CrewExpeditionQuestObjectiveConfig : QuestObjectiveConfig
{
    /// <summary>
    /// Chooses which of the three expedition events the data object listens to; a value outside the
    /// handled cases leaves it listening to nothing.
    /// </summary>
    [SerializeField]
    private CrewExpeditionQuestObjectiveType m_crewExpeditionQuestObjectiveType;
    public CrewExpeditionQuestObjectiveType CrewExpeditionQuestObjectiveType => m_crewExpeditionQuestObjectiveType;
    
    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new CrewExpeditionQuestObjectiveData(questObjectiveConfig);
    }
}

public class CrewExpeditionQuestObjectiveData : QuestObjectiveData
{
    private CrewExpeditionQuestObjectiveConfig m_crewExpeditionQuestObjectiveConfig;

    public CrewExpeditionQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        m_questObjectiveConfig = m_crewExpeditionQuestObjectiveConfig = (CrewExpeditionQuestObjectiveConfig)questObjectiveConfig;

        RegisterEvents();
    }

    /// <summary>
    /// Skips unsubscribing once Completed, since OnQuestObjectiveCompleted has already removed the
    /// listener.
    /// </summary>
    public override void DestroyQuestObjectiveData()
    {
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
        // Starting and reward collection carry no payload and use the non-generic listener;
        // finishing carries a bool success flag.
        switch (m_crewExpeditionQuestObjectiveConfig.CrewExpeditionQuestObjectiveType)
        {
            case CrewExpeditionQuestObjectiveType.StartExpedition:
                EventBus.AddListener(CrewExpeditionEvents.EXPEDITION_STARTED, OnCrewExpeditionStarted);
                break;
            case CrewExpeditionQuestObjectiveType.CompleteExpedition:
                EventBus.AddListener<bool>(CrewExpeditionEvents.EXPEDITION_COMPLETED, OnCrewExpeditionCompleted);
                break;
            case CrewExpeditionQuestObjectiveType.CollectExpeditionRewards:
                EventBus.AddListener(CrewExpeditionEvents.EXPEDITION_REWARDS_COLLECTED, OnCrewExpeditionRewardsCollected);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Mirrors RegisterEvents case for case so the handler added for the configured type is the one
    /// removed.
    /// </summary>
    private void UnregisterEvents()
    {
        switch (m_crewExpeditionQuestObjectiveConfig.CrewExpeditionQuestObjectiveType)
        {
            case CrewExpeditionQuestObjectiveType.StartExpedition:
                EventBus.RemoveListener(CrewExpeditionEvents.EXPEDITION_STARTED, OnCrewExpeditionStarted);
                break;
            case CrewExpeditionQuestObjectiveType.CompleteExpedition:
                EventBus.RemoveListener<bool>(CrewExpeditionEvents.EXPEDITION_COMPLETED, OnCrewExpeditionCompleted);
                break;
            case CrewExpeditionQuestObjectiveType.CollectExpeditionRewards:
                EventBus.RemoveListener(CrewExpeditionEvents.EXPEDITION_REWARDS_COLLECTED, OnCrewExpeditionRewardsCollected);
                break;
            default:
                break;
        }
    }

    private void OnCrewExpeditionStarted()
    {
        CompleteQuestObjective();
    }
    /// <summary>
    /// A failed expedition leaves the objective open, waiting for a later successful one.
    /// </summary>
    private void OnCrewExpeditionCompleted(bool isSuccess)
    {
        if (isSuccess)
        {
            CompleteQuestObjective();
        }
    }

    private void OnCrewExpeditionRewardsCollected()
    {
        CompleteQuestObjective();
    }
}
