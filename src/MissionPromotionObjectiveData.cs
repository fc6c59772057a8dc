/*
 * Completes a promotion objective when a mission-over event reports the configured mission with
 * Complete status. One such event is enough, since RequiredCompletionCount is 1. Failed missions
 * and other missions are ignored.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Combat.Missions;

public class MissionPromotionObjectiveData : PromotionObjectiveData
{
    private MissionPromotionObjectiveConfig m_missionPromotionObjectiveConfig;
    public override int RequiredCompletionCount => 1;

    public MissionPromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig) : base(promotionObjectiveConfig)
    {
        // A single cast sets both the base config field and the typed field.
        m_promotionObjectiveConfig = m_missionPromotionObjectiveConfig = (MissionPromotionObjectiveConfig)promotionObjectiveConfig;
        m_completionCount = 0;
    }

    protected override void RegisterEvents()
    {
        EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionCompleted);
    }

    protected override void UnregisterEvents()
    {
        EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionCompleted);
    }

    private void OnMissionCompleted(MissionData missionData)
    {
        // Both conditions must hold: the mission's status is Complete and its config is the one
        // this objective names.
        if (missionData.MissionStatus == MissionStatus.Complete 
            && m_missionPromotionObjectiveConfig.Mission == missionData.Config)
        {
            CompletePromotionObjective();
        }
    }
}
