/*
 * Destructible quest objectives; destroying a target is the only kind.
 */
namespace Oblelin.Engine
{
    public enum DestructibleQuestObjectiveType
    {
        TargetDestruction
    }
}
