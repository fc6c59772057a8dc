/*
 * Selects an AI behaviour; Default is 0, so unset fields use it.
 */
namespace Oblelin.Game.AI
{
    public enum BehaviorAIType
    {
        Default,
        DestroyTarget
    }
}
