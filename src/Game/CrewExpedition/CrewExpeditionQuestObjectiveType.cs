/*
 * Three objective kinds, numbered 0 to 2 in declaration order.
 */
namespace Game.CrewExpedition
{
    public enum CrewExpeditionQuestObjectiveType
    {
        StartExpedition,
        CompleteExpedition,
        CollectExpeditionRewards,
    }
}
