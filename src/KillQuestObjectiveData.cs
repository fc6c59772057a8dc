/*
 * Tracks a kill objective. For the Kill type it listens to creature death events and counts deaths
 * whose id is in the config's KillTargets list, removing each target's quest marker as it dies.
 * The listener is added in the constructor and removed either on completion or, for incomplete
 * objectives, in DestroyQuestObjectiveData. RetroactiveCompletionCheck counts the targets that
 * GameData already records as killed.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;

public class KillQuestObjectiveData : QuestObjectiveData
{
    private KillQuestObjectiveConfig m_killQuestObjectiveConfig;

    public KillQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        m_questObjectiveConfig = m_killQuestObjectiveConfig = (KillQuestObjectiveConfig)questObjectiveConfig;

        if (m_killQuestObjectiveConfig.KillQuestObjectiveType == KillQuestObjectiveType.Kill)
        {
            EventBus.AddListener<AICharacterDeathData>(CreatureEvents.DEATH, OnCreatureDeath);
        }
    }

    public override void DestroyQuestObjectiveData()
    {
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed && m_killQuestObjectiveConfig.KillQuestObjectiveType == KillQuestObjectiveType.Kill)
        {
            EventBus.RemoveListener<AICharacterDeathData>(CreatureEvents.DEATH, OnCreatureDeath);
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();

        if (m_killQuestObjectiveConfig.KillQuestObjectiveType == KillQuestObjectiveType.Kill)
        {
            EventBus.RemoveListener<AICharacterDeathData>(CreatureEvents.DEATH, OnCreatureDeath);
        }
    }

    /// <summary>
    /// Progress rises by one per matching death, and completion needs the count to equal the number
    /// of targets; with targets A, B and C, the third matching death completes. An id listed twice
    /// in KillTargets matches twice on a single death.
    /// </summary>
    private void OnCreatureDeath(AICharacterDeathData creatureDeathEventData)
    {
        if (m_killQuestObjectiveConfig.KillQuestObjectiveType == KillQuestObjectiveType.Kill)
        {
            var objectiveTargetsCount = m_killQuestObjectiveConfig.KillTargets.Count;
            for (var i = 0; i < objectiveTargetsCount; i++)
            {
                var killTarget = m_killQuestObjectiveConfig.KillTargets[i];
                if (killTarget == creatureDeathEventData.ID)
                {
                    IncreaseCompletionCount(1);
                    DestroyQuestMarker(killTarget);

                    if (CompletionCount == objectiveTargetsCount)
                    {
                        CompleteQuestObjective();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds one per target already recorded as killed and completes once that reaches the target
    /// count. With three targets and two already killed, the count rises by 2 and the objective
    /// stays open for the death event.
    /// </summary>
    protected override void RetroactiveCompletionCheck()
    {
        if (m_killQuestObjectiveConfig.KillQuestObjectiveType == KillQuestObjectiveType.Kill)
        {
            var objectiveTargetsCount = m_killQuestObjectiveConfig.KillTargets.Count;
            for (var i = 0; i < objectiveTargetsCount; i++)
            {
                var killTarget = m_killQuestObjectiveConfig.KillTargets[i];
                if (GameData.Instance.HasTargetBeenKilled(killTarget))
                {
                    IncreaseCompletionCount(1);

                    if (CompletionCount >= objectiveTargetsCount)
                    {
                        CompleteQuestObjective();
                        break;
                    }
                }
            }
        }
    }
}
