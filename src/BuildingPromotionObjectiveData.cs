/*
 * Tracks progress on a building objective in one of two modes, chosen by the config's objective
 * type. In RestoreBuildings mode, each derelict-restored event adds one to the count. In
 * HaveBuildingAmount mode, each construction event triggers a full recount of the matching
 * buildables, so the count shows the current total rather than the number of events seen. Both
 * modes complete the objective once the count reaches BuildingAmount. Any other type subscribes to
 * nothing, so it makes no progress here.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Building;
using Oblelin.Game.Storage;

public class BuildingPromotionObjectiveData : PromotionObjectiveData
{
    private BuildingPromotionObjectiveConfig m_buildingPromotionObjectiveConfig;
    public override int RequiredCompletionCount => m_buildingPromotionObjectiveConfig.BuildingAmount;

    public BuildingPromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig) : base(promotionObjectiveConfig)
    {
        m_buildingPromotionObjectiveConfig = (BuildingPromotionObjectiveConfig)promotionObjectiveConfig;
    }

    protected override void RegisterEvents()
    {
        // UnregisterEvents repeats this switch so that the same listener is removed. It relies on
        // the config's type being unchanged between the two calls.
        switch (m_buildingPromotionObjectiveConfig.BuildingPromotionObjectiveType)
        {
            case BuildingPromotionObjectiveType.RestoreBuildings:
                EventBus.AddListener(BuildingEvents.DERELICT_BUILDING_RESTORED, OnRestoreBuildingCompleted);
                break;
            case BuildingPromotionObjectiveType.HaveBuildingAmount:
                EventBus.AddListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingConstructed);
                break;
            default:
                break;
        }
    }

    protected override void UnregisterEvents()
    {
        switch (m_buildingPromotionObjectiveConfig.BuildingPromotionObjectiveType)
        {
            case BuildingPromotionObjectiveType.RestoreBuildings:
                EventBus.RemoveListener(BuildingEvents.DERELICT_BUILDING_RESTORED, OnRestoreBuildingCompleted);
                break;
            case BuildingPromotionObjectiveType.HaveBuildingAmount:
                EventBus.RemoveListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingConstructed);
                break;
            default:
                break;
        }
    }

    private void OnBuildingConstructed(BuildingConstructData buildingConstructEventData)
    {
        // The event payload is ignored; any construction triggers a full recount.
        if(m_buildingPromotionObjectiveConfig.BuildingPromotionObjectiveType == BuildingPromotionObjectiveType.HaveBuildingAmount)
        {
            RetroactiveCompletionCheck();
        }
    }

    private void OnRestoreBuildingCompleted()
    {
        // Example: with BuildingAmount 3, the third restore raises the count to 3 and completes
        // the objective.
        IncreaseCompletionCount(1);
        if(CompletionCount >= m_buildingPromotionObjectiveConfig.BuildingAmount)
        {
            CompletePromotionObjective();
        }
    }

    /// <summary>
    /// Also called from OnBuildingConstructed. For RestoreBuildings it does nothing, so restore
    /// progress comes only from events.
    /// </summary>
    protected override void RetroactiveCompletionCheck()
    {
        if(m_buildingPromotionObjectiveConfig.BuildingPromotionObjectiveType == BuildingPromotionObjectiveType.HaveBuildingAmount)
        {

            int buildingObjectNum = BasePlanningUtils.GetBuildableObjectNumByConfig(m_buildingPromotionObjectiveConfig.BuildingConfig);
            // SetCompletionCount replaces the count rather than adding to it. For example, 2
            // matching buildings against a target of 3 sets the count to 2 and does not complete.
            SetCompletionCount(buildingObjectNum);
            if(CompletionCount >= m_buildingPromotionObjectiveConfig.BuildingAmount)
            {
                CompletePromotionObjective();
            }
        }
    }
}
