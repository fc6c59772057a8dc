/*
 * Wraps an AIMovementLogic as a Behavior Designer shared variable, with an implicit conversion
 * that builds one from a plain component.
 */
using BehaviorDesigner.Runtime;

namespace Oblelin.Game.AI
{
    [System.Serializable]
    public class SharedAIMovementLogic : SharedVariable<AIMovementLogic>
    {
        public static implicit operator SharedAIMovementLogic(AIMovementLogic value) { return new SharedAIMovementLogic { mValue = value }; }
    }
}
