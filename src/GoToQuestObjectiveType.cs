/// <summary>
/// Four go-to objective kinds, numbered 0 to 3 in order.
/// </summary>
public enum GoToQuestObjectiveType
{
    GoToLocation,
    GoToZone,
    GoToZoneNode,
    GoToMission
}
