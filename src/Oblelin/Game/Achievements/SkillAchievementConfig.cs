/*
 * Unity asset for skill achievements. The type chooses between learning a skill and filling active
 * skill slots. RequiresUltimateSkill narrows the first to ultimate skills, and
 * RequiredActiveSkillAmount, 4 by default, sets the count for the second.
 */
using UnityEngine;

namespace Oblelin.Game.Achievements
{
    [CreateAssetMenu(fileName = "SkillAchievementConfig", menuName = "Oblelin/Config/Achievements/SkillAchievementConfig")]
    public class SkillAchievementConfig : AchievementConfig
    {
        [SerializeField]
        private SkillAchievementType m_skillAchievementType;

        [SerializeField]
        private bool m_requiresUltimateSkill;

        [SerializeField]
        private int m_requiredActiveSkillAmount = 4;

        public SkillAchievementType SkillAchievementType { get => m_skillAchievementType; }

        public bool RequiresUltimateSkill { get => m_requiresUltimateSkill; }

        public int RequiredActiveSkillAmount { get => m_requiredActiveSkillAmount; }

        protected override AchievementData SelfCreate(AchievementConfig achievementConfig)
        {
            return new SkillAchievementData(achievementConfig);
        }
    }
}
