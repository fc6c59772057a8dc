/*
 * Completes a promotion achievement once the player's promotion reaches the rank set in
 * PromotionAchievementConfig. The constructor subscribes to PROMOTION_COMPLETED, where each
 * promotion's index is compared with the required rank. RetroactiveCompletionCheck instead reads
 * the current track's index from PromotionManager, so no event is needed.
 */
namespace Oblelin.Game.Achievements
{
    using Oblelin.Engine;
    using Oblelin.Engine.Events;
    using Oblelin.Game.Promotion;

    public class PromotionAchievementData : AchievementData
    {
        private PromotionAchievementConfig m_promotionAchievementConfig;

        public PromotionAchievementData(AchievementConfig achievementConfig)
        {
            m_achievementConfig = m_promotionAchievementConfig = (PromotionAchievementConfig)achievementConfig;
            RegisterEvents();
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            EventBus.AddListener<PromotionData>(PromotionEvents.PROMOTION_COMPLETED, OnPromotionCompleted);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventBus.RemoveListener<PromotionData>(PromotionEvents.PROMOTION_COMPLETED, OnPromotionCompleted);
        }

        private void OnPromotionCompleted(PromotionData promotionData)
        {
            // For example, with PromotionRankRequired 2, index 1 does nothing and index 2 or
            // higher completes the achievement; there is no partial progress.
            if (promotionData.PromotionIndex >= m_promotionAchievementConfig.PromotionRankRequired)
            {
                CompleteAchievement();
            }
        }

        public override void RetroactiveCompletionCheck()
        {
            if (PromotionManager.Instance.CurrentTrackPromotionIndex > m_promotionAchievementConfig.PromotionRankRequired)
            {
                CompleteAchievement();
            }
        }
    }
}
