/*
 * Defines a destruction quest objective listing the unique IDs of targets to destroy. For the
 * TargetDestruction type the data object counts destructions from the destroyed event, removing
 * each target's quest marker, and completes once the count reaches the number of listed targets.
 * RetroactiveCompletionCheck instead asks GameData which targets were already killed. Other types
 * subscribe to nothing and never progress here.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.Fracturing;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(DestructibleQuestObjectiveConfig), menuName = "Oblelin/Config/Quests/" + nameof(DestructibleQuestObjectiveConfig))]
public class DestructibleQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField]
    private DestructibleQuestObjectiveType m_destructibleQuestObjectiveType;
    public DestructibleQuestObjectiveType DestructibleQuestObjectiveType => m_destructibleQuestObjectiveType;
    
    /// <summary>
    /// Starts empty; with no targets neither check completes the objective, because their loops
    /// never run.
    /// </summary>
    [SerializeField]
    private List<UniqueId> m_destructibleTargets = new List<UniqueId>();
    public List<UniqueId> DestructibleTargets => m_destructibleTargets;
    
    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new DestructibleQuestObjectiveData(questObjectiveConfig);
    }
}

public class DestructibleQuestObjectiveData : QuestObjectiveData
{
    private DestructibleQuestObjectiveConfig m_destructibleQuestObjectiveConfig;

    public DestructibleQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        m_questObjectiveConfig = m_destructibleQuestObjectiveConfig = (DestructibleQuestObjectiveConfig)questObjectiveConfig;
        
        if (m_destructibleQuestObjectiveConfig.DestructibleQuestObjectiveType == DestructibleQuestObjectiveType.TargetDestruction)
        {
            Oblelin.Engine.Events.EventBus.AddListener<UniqueId>(DestructibleEvents.DESTRUCTIBLE_DESTROYED, OnDestructibleDestroyed);
        }
    }
    
    /// <summary>
    /// Only an incomplete objective still holds the subscription, since completion removes it.
    /// </summary>
    public override void DestroyQuestObjectiveData()
    {
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed)
        {
            if (m_destructibleQuestObjectiveConfig.DestructibleQuestObjectiveType == DestructibleQuestObjectiveType.TargetDestruction)
            {
                Oblelin.Engine.Events.EventBus.RemoveListener<UniqueId>(DestructibleEvents.DESTRUCTIBLE_DESTROYED, OnDestructibleDestroyed);
            }
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();
        
        if (m_destructibleQuestObjectiveConfig.DestructibleQuestObjectiveType == DestructibleQuestObjectiveType.TargetDestruction)
        {
            Oblelin.Engine.Events.EventBus.RemoveListener<UniqueId>(DestructibleEvents.DESTRUCTIBLE_DESTROYED, OnDestructibleDestroyed);
        }
    }
    
    /// <summary>
    /// Every list entry equal to the destroyed ID raises the count and removes its marker, so a
    /// duplicated ID counts twice. Example: targets A and B; destroying A gives count 1, destroying
    /// B gives 2, which equals the two targets, completes, and stops the loop.
    /// </summary>
    private void OnDestructibleDestroyed(UniqueId uniqueId)
    {
        if (m_destructibleQuestObjectiveConfig.DestructibleQuestObjectiveType == DestructibleQuestObjectiveType.TargetDestruction)
        {
            var targetCount = m_destructibleQuestObjectiveConfig.DestructibleTargets.Count;
            foreach (var destructibleTarget in m_destructibleQuestObjectiveConfig.DestructibleTargets)
            {
                if (destructibleTarget == uniqueId)
                {
                    IncreaseCompletionCount();
                    DestroyQuestMarker(destructibleTarget);
                    if (CompletionCount == targetCount)
                    {
                        CompleteQuestObjective();
                        break;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Counts each target GameData records as killed and completes once the count reaches the
    /// target total, stopping the loop there.
    /// </summary>
    protected override void RetroactiveCompletionCheck()
    {
        if (m_destructibleQuestObjectiveConfig.DestructibleQuestObjectiveType == DestructibleQuestObjectiveType.TargetDestruction)
        {
            var targetCount = m_destructibleQuestObjectiveConfig.DestructibleTargets.Count;
            foreach (var destructibleTarget in m_destructibleQuestObjectiveConfig.DestructibleTargets)
            {
                if (Singleton<GameData>.Instance.HasTargetBeenKilled(destructibleTarget))
                {
                    IncreaseCompletionCount();
                    if (CompletionCount >= targetCount)
                    {
                        CompleteQuestObjective();
                        break;
                    }
                }
            }
        }
    }
}
