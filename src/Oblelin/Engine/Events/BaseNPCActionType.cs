/*
 * What a base NPC action does: spawn the NPC or hire it.
 */
namespace Oblelin.Engine.Events
{
    public enum BaseNPCActionType
    {
        Spawn,
        Hire
    }
}
