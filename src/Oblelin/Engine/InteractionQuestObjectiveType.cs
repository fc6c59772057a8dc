/*
 * Interaction objectives: interact with one object or with several.
 */
namespace Oblelin.Engine
{
    public enum InteractionQuestObjectiveType
    {
        InteractWithObject,
        InteractWithObjects
    }
}
