public enum InteractionQuestObjectiveType
{
    InteractWithObject,
    InteractWithObjects
}
