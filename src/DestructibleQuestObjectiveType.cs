public enum DestructibleQuestObjectiveType
{
    TargetDestruction
}
