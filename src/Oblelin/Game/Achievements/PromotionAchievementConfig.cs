/*
 * Unity asset, creatable from the asset menu, that holds the promotion rank an achievement
 * requires and builds the matching PromotionAchievementData from itself.
 */
namespace Oblelin.Game.Achievements
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "PromotionAchievementConfig", menuName = "Oblelin/Config/Achievements/PromotionAchievementConfig")]
    public class PromotionAchievementConfig : AchievementConfig
    {
        public int PromotionRankRequired => m_promotionRankRequired;

        [SerializeField]
        private int m_promotionRankRequired = 1;

        protected override AchievementData SelfCreate(AchievementConfig achievementConfig)
        {
            return new PromotionAchievementData(achievementConfig);
        }
    }
}
