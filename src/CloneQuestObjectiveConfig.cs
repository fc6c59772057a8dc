/*
 * Provides a quest objective that completes when cloning charges increase: the config asset
 * creates a CloneQuestObjectiveData, whose constructor subscribes to the cloning charge event and
 * whose completion, or teardown while incomplete, unsubscribes it.
 */
using UnityEngine;
using Game.General.Scripts.Building.CloningFacility;
using Oblelin.Engine.Events;

[CreateAssetMenu(fileName = nameof(CloneQuestObjectiveConfig), menuName = "Oblelin/Config/Quests/" + nameof(CloneQuestObjectiveConfig))]
public class CloneQuestObjectiveConfig : QuestObjectiveConfig
{
    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new CloneQuestObjectiveData(questObjectiveConfig);
    }
}

public class CloneQuestObjectiveData : QuestObjectiveData
{
    private CloneQuestObjectiveConfig m_cloneQuestObjectiveConfig;

    public CloneQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        // The cast throws if the config is not a CloneQuestObjectiveConfig.
        m_questObjectiveConfig = m_cloneQuestObjectiveConfig = (CloneQuestObjectiveConfig)questObjectiveConfig;

        RegisterEvents();
    }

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
        EventBus.AddListener<int>(CloningEvents.ON_CLONING_CHARGED, OnCloningChargesChanged);
    }

    private void UnregisterEvents()
    {
        EventBus.RemoveListener<int>(CloningEvents.ON_CLONING_CHARGED, OnCloningChargesChanged);
    }

    /// <summary>
    /// Only a positive change completes the objective; zero or negative changes are ignored, so
    /// drops in charges do not count.
    /// </summary>
    private void OnCloningChargesChanged(int chargeChange)
    {
        if (chargeChange > 0)
        {
            CompleteQuestObjective();
        }
    }
}
