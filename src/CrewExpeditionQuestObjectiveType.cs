/// <summary>
/// Crew expedition quest objectives: starting, completing, and collecting expedition rewards.
/// </summary>
public enum CrewExpeditionQuestObjectiveType
{
    StartExpedition,
    CompleteExpedition,
    CollectExpeditionRewards
}
