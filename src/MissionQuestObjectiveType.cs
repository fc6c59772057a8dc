/// <summary>
/// Mission quest objectives: starting a mission or completing one.
/// </summary>
public enum MissionQuestObjectiveType
{
    StartMission,
    CompleteMission
}
