/// <summary>
/// Phase quest objective kinds: next phase, the zero default, or next day.
/// </summary>
public enum PhaseQuestObjectiveType
{
    NextPhase,
    NextDay
}
