/*
 * Tracks a quest objective that completes once any single player attribute, rounded to an integer,
 * reaches the configured point count. The constructor subscribes to the player's
 * attribute-modified event. Each such event, and each retroactive check, recomputes the highest
 * attribute, publishes it as the completion count, and completes the objective once the threshold
 * is met. The listener is removed on completion, or on destroy if the objective never completed.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using UnityEngine;

public class AttributeQuestObjectiveData : QuestObjectiveData
{
    private AttributeQuestObjectiveConfig m_attributeQuestObjectiveConfig;

    public AttributeQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        m_questObjectiveConfig = m_attributeQuestObjectiveConfig = (AttributeQuestObjectiveConfig)questObjectiveConfig;

        RegisterEvents();
    }

    public override void DestroyQuestObjectiveData()
    {
        // Completion already removed the listener in OnQuestObjectiveCompleted, so only an
        // unfinished objective removes it here.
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
        EventBus.WithContext(Singleton<GameData>.Instance.PlayerEntity).AddListener(CharacterEvents.ATTRIBUTES_MODIFIED, OnPlayerAttributesModified);
    }

    private void UnregisterEvents()
    {
        EventBus.WithContext(Singleton<GameData>.Instance.PlayerEntity).RemoveListener(CharacterEvents.ATTRIBUTES_MODIFIED, OnPlayerAttributesModified);
    }

    private void OnPlayerAttributesModified()
    {
        CheckAttributePoints();
    }

    private void CheckAttributePoints()
    {
        CharacterAttributesComponent playerAttributes = ECS.Get<CharacterAttributesComponent>(Singleton<GameData>.Instance.PlayerEntity);
        // Starting at zero means negative attribute values never lower the count; e.g. values 3.4,
        // 7.6 and 5 round to 3, 8 and 5, giving 8.
        int highestPoints = 0;

        foreach (CharacterAttribute attribute in EnumTraits<CharacterAttribute>.Values)
        {
            int modifiedAmount = Mathf.RoundToInt(playerAttributes.Get(attribute));
            if (modifiedAmount > highestPoints)
            {
                highestPoints = modifiedAmount;
            }
        }

        // The count is published before the threshold test, so progress shows even when the
        // objective stays incomplete.
        this.SetCompletionCount(highestPoints);

        if (highestPoints >= this.m_attributeQuestObjectiveConfig.RequiredAttributePoints)
        {
            this.CompleteQuestObjective();
        }
    }

    protected override void RetroactiveCompletionCheck()
    {
        CheckAttributePoints();
    }

    public override int MaxCompletionCount()
    {
        return m_attributeQuestObjectiveConfig.RequiredAttributePoints;
    }
}
