/*
 * Completes skill achievements: learning a skill, optionally an ultimate one, or having at least a
 * configured number of active skills. Unlike the other achievement data, it does not subscribe in
 * its constructor. It waits for PLAYER_CREATED and then registers, because the active-skills
 * listener is bound to one player entity through EventBus.WithContext. Each player creation drops
 * the old subscription and registers again against GameData's current player. Active-skill
 * progress goes to SetCompletionCount and out as an ACTIVE_SKILLS stat.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using Unity.Entities;

namespace Oblelin.Game.Achievements
{
    public class SkillAchievementData : AchievementData
    {
        private SkillAchievementConfig m_skillAchievementConfig;
        /// <summary>
        /// Entity the context listener was attached to; it is set only for the NumberOfActiveSkills
        /// type.
        /// </summary>
        private Entity m_registeredPlayerEntity;

        public SkillAchievementData(AchievementConfig achievementConfig)
        {
            m_achievementConfig = m_skillAchievementConfig = (SkillAchievementConfig)achievementConfig;

            // Only the player-created listener is added here; the skill listeners wait until a
            // player exists.
            EventBus.AddListener(Engine.ZoneManagement.ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
        }

        /// <summary>
        /// PLAYER_CREATED is removed here because UnregisterEvents in this class never removes it.
        /// </summary>
        public override void DestroyAchievementData()
        {
            base.DestroyAchievementData();

            EventBus.RemoveListener(Engine.ZoneManagement.ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
        }

        /// <summary>
        /// Unregistering first lets RegisterEvents pass its IsRegistered guard and attach to the
        /// new player entity instead of keeping the old one.
        /// </summary>
        private void OnPlayerCreated()
        {
            if (IsRegistered())
            {
                UnregisterEvents();
            }
            RegisterEvents();
        }

        protected override void RegisterEvents()
        {
            // Prevents adding the same listeners twice.
            if (IsRegistered())
            {
                return;
            }
            base.RegisterEvents();

            Entity playerEntity = GameData.Instance.PlayerEntity;
            switch (m_skillAchievementConfig.SkillAchievementType)
            {
                case SkillAchievementType.SkillUnlocked:
                    EventBus.AddListener<(Entity, SkillNodeConfig)>(CharacterEvents.SKILL_LEARNED, OnPlayerSkillLearned);
                    break;
                case SkillAchievementType.NumberOfActiveSkills:
                    // Scoped to the player entity read now, which is stored so UnregisterEvents
                    // removes it from the same entity.
                    m_registeredPlayerEntity = playerEntity;
                    EventBus.WithContext(playerEntity).AddListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnPlayerActiveSkillsChanged);
                    break;
            }
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            switch (m_skillAchievementConfig.SkillAchievementType)
            {
                case SkillAchievementType.SkillUnlocked:
                    EventBus.RemoveListener<(Entity, SkillNodeConfig)>(CharacterEvents.SKILL_LEARNED, OnPlayerSkillLearned);
                    break;
                case SkillAchievementType.NumberOfActiveSkills:
                    EventBus.WithContext(m_registeredPlayerEntity).RemoveListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnPlayerActiveSkillsChanged);
                    break;
            }
        }

        private void OnPlayerSkillLearned((Entity playerEntity, SkillNodeConfig skillLearnedNode) eventData)
        {
            // SKILL_LEARNED is a global event, so skills learned by other entities are filtered
            // out here.
            if (eventData.playerEntity != GameData.Instance.PlayerEntity) return;

            bool isUltimateRequirementMet = true;
            if (m_skillAchievementConfig.RequiresUltimateSkill)
            {
                // When an ultimate skill is required, only a node that SkillTreeHandler reports as
                // ultimate completes the achievement; otherwise any learned skill does.
                isUltimateRequirementMet = SkillTreeHandler.IsSkillUltimate(eventData.skillLearnedNode);
            }

            if (isUltimateRequirementMet)
            {
                CompleteAchievement();
            }
        }

        private void OnPlayerActiveSkillsChanged()
        {
            CheckPlayerActiveSkills();
        }

        private void CheckPlayerActiveSkills()
        {
            Entity playerEntity = GameData.Instance.PlayerEntity;

            // Counts filled slots in the player's ActiveSkillBufferData buffer; slots whose
            // ConfigID equals ConfigId.Empty are skipped.
            DynamicBuffer<ActiveSkillBufferData> activeSkillBufferData = ECS.GetDynamicBuffer<ActiveSkillBufferData>(playerEntity);
            int numberOfActiveSkills = 0;
            for (int i = 0; i < activeSkillBufferData.Length; i++)
            {
                if (activeSkillBufferData[i].ConfigID == ConfigId.Empty)
                {
                    continue;
                }
                ++numberOfActiveSkills;
            }

            // For example, with the default requirement of 4, three filled slots record progress
            // 3, and four or more complete the achievement.
            if (numberOfActiveSkills >= m_skillAchievementConfig.RequiredActiveSkillAmount)
            {
                CompleteAchievement();
            }
            else
            {
                SetCompletionCount(numberOfActiveSkills);
            }
            EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, (AchievementStatID.ACTIVE_SKILLS, numberOfActiveSkills));
        }

        /// <summary>
        /// Only the active-skills type is rechecked from current state; a skill-unlocked
        /// achievement completes only through the SKILL_LEARNED event.
        /// </summary>
        public override void RetroactiveCompletionCheck()
        {
            _ = GameData.Instance.PlayerEntity;

            switch (m_skillAchievementConfig.SkillAchievementType)
            {
                case SkillAchievementType.NumberOfActiveSkills:
                    {
                        CheckPlayerActiveSkills();
                        break;
                    }
            }
        }
    }
}
