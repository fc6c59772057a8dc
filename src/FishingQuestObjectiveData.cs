/*
 * Tracks progress toward a total number of fish caught. Each ON_FISH_CAUGHT_INCREASED event
 * carries the running total, and RetroactiveCompletionCheck reads the same total from
 * LootTelemetryData. Both feed CheckFishCaughtTotal, which either completes the objective or
 * records the total as progress. The listener is removed on completion, or on destruction if the
 * objective never completed.
 */
using static Oblelin.Engine.Events.EventBus;
using Oblelin.Engine;
using Oblelin.Game;

public class FishingQuestObjectiveData : QuestObjectiveData
{
    private FishingQuestObjectiveConfig m_fishingQuestObjectiveConfig;

    public FishingQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig) : base(questObjectiveConfig)
    {
        m_questObjectiveConfig = m_fishingQuestObjectiveConfig = (FishingQuestObjectiveConfig)questObjectiveConfig;

        AddListener<int>(TelemetryEvents.ON_FISH_CAUGHT_INCREASED, OnFishCaughtIncreased);
    }

public override void DestroyQuestObjectiveData()
    {
        if (QuestObjectiveStatus != global::QuestObjectiveStatus.Completed)
        {
            RemoveListener<int>(TelemetryEvents.ON_FISH_CAUGHT_INCREASED, OnFishCaughtIncreased);
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();

        RemoveListener<int>(TelemetryEvents.ON_FISH_CAUGHT_INCREASED, OnFishCaughtIncreased);
    }

    private void OnFishCaughtIncreased(int totalFishCaught)
    {
        CheckFishCaughtTotal(totalFishCaught);
    }

    protected override void RetroactiveCompletionCheck()
    {
        LootTelemetryData telemetryData = Singleton<TelemetrySystem>.Instance.Get<LootTelemetryData>();

        // With no loot telemetry recorded, no progress is applied.
        if (telemetryData != null)
        {
            CheckFishCaughtTotal(telemetryData.FishCaughtCount);
        }
    }

    /// <summary>
    /// Example: with RequiredAmount 5, a total of 3 sets the completion count to 3, and a total of
    /// 5 or more completes; a RequiredAmount of 0 completes on any non-negative total.
    /// </summary>
    private void CheckFishCaughtTotal(int totalFishCaught)
    {
        if (totalFishCaught >= m_fishingQuestObjectiveConfig.RequiredAmount)
        {
            CompleteQuestObjective();
        }
        else
        {
            SetCompletionCount(totalFishCaught);
        }
    }

    public override int MaxCompletionCount()
    {
        return m_fishingQuestObjectiveConfig.RequiredAmount;
    }
}
