/*
 * Asset config for crafting achievements: the type selects what is counted and RequiredAmount is
 * the threshold, while SelfCreate builds the CraftAchievementData that tracks progress for this
 * asset.
 */
using UnityEngine;

namespace Oblelin.Game.Achievements
{
    [CreateAssetMenu(fileName = "CraftAchievementConfig", menuName = "Oblelin/Config/Achievements/CraftAchievementConfig")]
    public class CraftAchievementConfig : AchievementConfig
    {
        public CraftAchievementType CraftAchievementType => m_craftAchievementType;
        public int RequiredAmount => m_requiredAmount;

        [SerializeField]
        private CraftAchievementType m_craftAchievementType;
        
        /// <summary>
        /// Defaults to 1, so unless the asset sets a larger value, a single counted occurrence is
        /// enough to reach the threshold.
        /// </summary>
        [SerializeField]
        private int m_requiredAmount = 1;

        protected override AchievementData SelfCreate(AchievementConfig achievementConfig)
        {
            return new CraftAchievementData(achievementConfig);
        }
    }
}
