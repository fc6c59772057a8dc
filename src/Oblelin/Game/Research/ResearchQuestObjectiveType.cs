namespace Oblelin.Game.Research;

public enum ResearchQuestObjectiveType
{
    PurchaseResearch,
}
