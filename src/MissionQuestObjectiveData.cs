/*
 * Completes a mission objective from mission events: CompleteMission listens for missions ending
 * and StartMission for missions starting. The constructor chooses the listener, which is removed
 * on completion or, while the objective is incomplete, in DestroyQuestObjectiveData. A configured
 * Mission restricts matching to that mission's Id; leaving it null accepts any mission.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Character;
using Oblelin.Game.Combat.Missions;

public class MissionQuestObjectiveData : QuestObjectiveData
{
    private MissionQuestObjectiveConfig m_missionQuestObjectiveConfig;

    public MissionQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        m_questObjectiveConfig = m_missionQuestObjectiveConfig = (MissionQuestObjectiveConfig)questObjectiveConfig;

        switch (m_missionQuestObjectiveConfig.MissionQuestObjectiveType)
        {
            case MissionQuestObjectiveType.CompleteMission:
                EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
                break;
            case MissionQuestObjectiveType.StartMission:
                EventBus.AddListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
                break;
        }
    }

    public override void DestroyQuestObjectiveData()
    {
        // Skipped once completed because OnQuestObjectiveCompleted has already removed the
        // listener chosen by the same switch.
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed)
        {
            switch (m_missionQuestObjectiveConfig.MissionQuestObjectiveType)
            {
                case MissionQuestObjectiveType.CompleteMission:
                    EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
                    break;
                case MissionQuestObjectiveType.StartMission:
                    EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
                    break;
            }
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();

        switch (m_missionQuestObjectiveConfig.MissionQuestObjectiveType)
        {
            case MissionQuestObjectiveType.CompleteMission:
                EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
                break;
            case MissionQuestObjectiveType.StartMission:
                EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
                break;
        }
    }

    /// <summary>
    /// A mission that ends with a status other than Complete is ignored, whatever its Id.
    /// </summary>
    private void OnMissionOver(MissionData mission)
    {
        if (mission.MissionStatus == MissionStatus.Complete)
        {
            if (m_missionQuestObjectiveConfig.Mission == null || m_missionQuestObjectiveConfig.Mission.Id == mission.Config.Id)
            {
                CompleteQuestObjective();
            }
        }
    }

    /// <summary>
    /// Starting counts regardless of how the mission later ends; the first matching start completes
    /// the objective.
    /// </summary>
    private void OnMissionStarted(MissionData mission)
    {
        if (m_missionQuestObjectiveConfig.Mission == null || m_missionQuestObjectiveConfig.Mission.Id == mission.Config.Id)
        {
            CompleteQuestObjective();
        }
    }
}
