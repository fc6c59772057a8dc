/*
 * Kill quest objectives; Kill is the only kind.
 */
namespace Oblelin.Engine
{
    public enum KillQuestObjectiveType
    {
        Kill
    }
}
