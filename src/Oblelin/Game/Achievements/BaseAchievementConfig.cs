/*
 * Asset config for simple counter or one-off achievements: the type selects which game event
 * BaseAchievementData listens to, and RequiredAmount is the threshold for the counted types.
 */
using UnityEngine;

namespace Oblelin.Game.Achievements
{
    [CreateAssetMenu(fileName = "BaseAchievementConfig", menuName = "Oblelin/Config/Achievements/BaseAchievementConfig")]
    public class BaseAchievementConfig : AchievementConfig
    {
        public BaseAchievementType BaseAchievementType => m_baseAchievementType;
        public int RequiredAmount => m_requiredAmount;

        [SerializeField]
        private BaseAchievementType m_baseAchievementType;
        
        [SerializeField]
        private int m_requiredAmount = 1;

        protected override AchievementData SelfCreate(AchievementConfig achievementConfig)
        {
            return new BaseAchievementData(achievementConfig);
        }
    }
}
