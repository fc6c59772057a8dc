/// <summary>
/// Research quest objective kinds; purchasing research is the only one.
/// </summary>
public enum ResearchQuestObjectiveType
{
    PurchaseResearch
}
