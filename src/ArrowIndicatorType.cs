/// <summary>
/// Kind of arrow indicator: main quest, side quest or mission.
/// </summary>
public enum ArrowIndicatorType
{
    MainQuest,
    SideQuest,
    Mission
}
