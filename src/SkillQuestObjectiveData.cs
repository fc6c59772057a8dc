/*
 * Tracks how many skills the player has learned or equipped and completes the objective once that
 * count reaches the configured amount. UnlockSkill listens for skill-learned events on the global
 * bus, while EquipSkill listens for active-skill changes scoped to the player entity. Both
 * handlers ignore the event details, recount from the player's current state and publish the count
 * through SetCompletionCount, so progress reads against MaxCompletionCount.
 * RetroactiveCompletionCheck runs the same recount for the configured kind. Listeners are removed
 * on completion, or at teardown if completion never happened.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using Unity.Entities;
using UnityEngine;

public class SkillQuestObjectiveData : QuestObjectiveData
{
    SkillQuestObjectiveConfig m_skillQuestObjectiveConfig;

    public SkillQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig):base(questObjectiveConfig)
    {
        m_questObjectiveConfig
            =
            m_skillQuestObjectiveConfig
                = (SkillQuestObjectiveConfig) questObjectiveConfig;

        switch (m_skillQuestObjectiveConfig.SkillQuestObjectiveType)
        {
            case SkillQuestObjectiveType.UnlockSkill:
                EventBus.AddListener<(Entity,SkillNodeConfig)>(CharacterEvents.SKILL_LEARNED, OnPlayerSkillLearned);
                break;
            
            case SkillQuestObjectiveType.EquipSkill:
                GameData gameData = Singleton<GameData>.Instance;
                // Scoped to the player entity read from GameData at this moment; the removals look
                // the player up again, so they match only while it is still the same entity.
                EventBus.WithContext(gameData.PlayerEntity)
                    .AddListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnPlayerActiveSkillsChanged);
                
                break;
        }
    }

    public override void DestroyQuestObjectiveData()
    {
        
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed)
        {
            switch (m_skillQuestObjectiveConfig.SkillQuestObjectiveType)
            {
                case SkillQuestObjectiveType.UnlockSkill:
                    EventBus.RemoveListener<(Entity,SkillNodeConfig)>(CharacterEvents.SKILL_LEARNED, OnPlayerSkillLearned);
                    break;
                
                case SkillQuestObjectiveType.EquipSkill:
                    GameData gameData = Singleton<GameData>.Instance;
                    EventBus.WithContext(gameData.PlayerEntity)
                        .RemoveListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnPlayerActiveSkillsChanged);
                    break;
            }
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();
        switch (m_skillQuestObjectiveConfig.SkillQuestObjectiveType)
        {
            case SkillQuestObjectiveType.UnlockSkill:
                EventBus.RemoveListener<(Entity,SkillNodeConfig)>(CharacterEvents.SKILL_LEARNED, OnPlayerSkillLearned);
                break;
            
            case SkillQuestObjectiveType.EquipSkill:
                GameData gameData = Singleton<GameData>.Instance;
                EventBus.WithContext(gameData.PlayerEntity)
                    .RemoveListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnPlayerActiveSkillsChanged);
                break;
        }
    }

    /// <summary>
    /// The learning entity and node are not used: any skill-learned event, from any entity,
    /// triggers a recount of the player's own skill tree.
    /// </summary>
    void OnPlayerSkillLearned((Entity entity,SkillNodeConfig node) eventData)
    {
        CheckPlayerSkillsUnlocked();
    }

    void CheckPlayerSkillsUnlocked()
    {
        Entity player = Singleton<GameData>.Instance.PlayerEntity;
        
        // Reads the SkillTree managed component object on the player; its SkillsLearned count is
        // the full total, not the number learned since the objective started.
        SkillTree skillTree = ECS.EntityManager.GetComponentObject<SkillTree>(player);

        int numberOfSkillsLearned = skillTree.SkillsLearned.Count;

        // Set rather than increased, because each check produces a fresh total.
        SetCompletionCount(numberOfSkillsLearned);
        
        if (numberOfSkillsLearned >= m_skillQuestObjectiveConfig.RequiredAmount)
        {
            CompleteQuestObjective();
        }
        
        Debug.Log($"Number of Player Skills Learned: {numberOfSkillsLearned}");
    }

    void OnPlayerActiveSkillsChanged()
    {
        CheckPlayerActiveSkills();
    }

    void CheckPlayerActiveSkills()
    {
        Entity player = Singleton<GameData>.Instance.PlayerEntity;
        
        DynamicBuffer<ActiveSkillBufferData> activeSkillBuffer = player.GetDynamicBuffer<ActiveSkillBufferData>();

        int numberOfSkillsEquipped = 0;
        
        for (int i = 0; i < activeSkillBuffer.Length; i++)
        {
            // Slots holding ConfigId.Empty count as unfilled: with four slots of which two hold
            // skills, the count is 2, and a RequiredAmount of 3 leaves the objective open.
            if (activeSkillBuffer[i].ConfigID != Oblelin.Engine.Database.ConfigId.Empty)
            {
                numberOfSkillsEquipped += 1;
            }
        }
        
        SetCompletionCount(numberOfSkillsEquipped);
        
        if (numberOfSkillsEquipped >= m_skillQuestObjectiveConfig.RequiredAmount)
        {
            CompleteQuestObjective();
        }
    }

    protected override void RetroactiveCompletionCheck()
    {
        if (m_skillQuestObjectiveConfig.SkillQuestObjectiveType == SkillQuestObjectiveType.UnlockSkill)
        {
            CheckPlayerSkillsUnlocked();
        }
        else if(m_skillQuestObjectiveConfig.SkillQuestObjectiveType == SkillQuestObjectiveType.EquipSkill)
        {
            CheckPlayerActiveSkills();
        }
    }

    /// <summary>
    /// Lets progress be shown as the learned or equipped count out of RequiredAmount.
    /// </summary>
    public override int MaxCompletionCount()
    {
        return m_skillQuestObjectiveConfig.RequiredAmount;
    }
}
