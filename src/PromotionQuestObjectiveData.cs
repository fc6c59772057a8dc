/*
 * Completes a promotion objective when a promotion reaches the required rank. It listens for
 * completed promotions from construction until completion or destruction.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Promotion;

public class PromotionQuestObjectiveData : QuestObjectiveData
{
    private PromotionQuestObjectiveConfig m_promotionQuestObjectiveConfig;

    public PromotionQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        m_questObjectiveConfig = m_promotionQuestObjectiveConfig = (PromotionQuestObjectiveConfig)questObjectiveConfig;

        EventBus.AddListener<PromotionData>(PromotionEvents.PROMOTION_COMPLETED, OnPromotionCompleted);
    }

    public override void DestroyQuestObjectiveData()
    {
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed)
        {
            EventBus.RemoveListener<PromotionData>(PromotionEvents.PROMOTION_COMPLETED, OnPromotionCompleted);
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();

        EventBus.RemoveListener<PromotionData>(PromotionEvents.PROMOTION_COMPLETED, OnPromotionCompleted);
    }

    /// <summary>
    /// Inclusive test: with PromotionRankRequired 1, a promotion with PromotionIndex 1 or higher
    /// completes the objective.
    /// </summary>
    private void OnPromotionCompleted(PromotionData promotionData)
    {
        if (promotionData.PromotionIndex >= m_promotionQuestObjectiveConfig.PromotionRankRequired)
        {
            CompleteQuestObjective();
        }
    }

    /// <summary>
    /// Strict test against the current track index: with PromotionRankRequired 1, a current index
    /// of 1 does not complete the objective here, but 2 does.
    /// </summary>
    protected override void RetroactiveCompletionCheck()
    {
        if (PromotionManager.Instance.CurrentTrackPromotionIndex > m_promotionQuestObjectiveConfig.PromotionRankRequired)
        {
            CompleteQuestObjective();
        }
    }
}
