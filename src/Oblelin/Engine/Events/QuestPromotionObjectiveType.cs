/*
 * Quest promotion objectives: complete a quest or one quest objective.
 */
namespace Oblelin.Engine.Events
{
    public enum QuestPromotionObjectiveType
    {
        CompleteQuest,
        CompleteQuestObjective
    }
}
