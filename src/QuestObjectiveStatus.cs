/// <summary>
/// Inactive is the default: an objective waits there until its quest level is reached.
/// </summary>
public enum QuestObjectiveStatus
{
    Inactive,
    Hidden,
    Active,
    Completed
}
