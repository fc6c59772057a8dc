/// <summary>
/// Compared by value: of two quest markers the higher priority wins.
/// </summary>
public enum QuestMarkerPriority
{
    VeryLow,
    Normal
}
