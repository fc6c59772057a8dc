/// <summary>
/// A quest is either active, the zero default, or completed.
/// </summary>
public enum QuestStatus
{
    Active,
    Completed
}
