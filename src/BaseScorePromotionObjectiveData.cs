/*
 * Tracks a base-score objective by listening for building-quality change events, which carry a
 * total. It completes the objective once that total reaches the configured threshold.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Building;

public class BaseScorePromotionObjectiveData : PromotionObjectiveData
{
    private BaseScorePromotionObjectiveConfig m_baseScorePromotionObjectiveConfig;
    private int m_totalBuildingQuality;

    public BaseScorePromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig) : base(promotionObjectiveConfig)
    {
        // The hard cast throws InvalidCastException if the config is of another type.
        m_baseScorePromotionObjectiveConfig = (BaseScorePromotionObjectiveConfig)promotionObjectiveConfig;
    }

    protected override void RegisterEvents()
    {
        EventBus.AddListener<int>(BuildingEvents.BUILDING_QUALITY_CHANGED, OnBaseScoreChanged);
    }

    protected override void UnregisterEvents()
    {
        EventBus.RemoveListener<int>(BuildingEvents.BUILDING_QUALITY_CHANGED, OnBaseScoreChanged);
    }

    private void OnBaseScoreChanged(int totalBuildingQuality)
    {
        m_totalBuildingQuality = totalBuildingQuality;
        // The comparison is inclusive. For example, with a required score of 50, a total of 50
        // completes the objective and 49 does not.
        if(m_baseScorePromotionObjectiveConfig.BaseScoreRequired <= totalBuildingQuality)
        {
            CompletePromotionObjective();
        }
    }
}
