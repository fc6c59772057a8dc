/*
 * Supplies a fixed MovementStatus to graph nodes: GetValue returns the serialized field and
 * ignores the processor. GetIntValue gives IEnum callers its numeric value.
 */
using UnityEngine;
using Oblelin.Game.AI;

namespace Engine.NGraph.Runtime.Generated
{
    public class NOblelinGameAIMovementStatusConstEnumParam : NConstGeneratedParam<MovementStatus>, IEnum
    {
        [SerializeField] private MovementStatus m_value;

        public override MovementStatus GetValue(NProcessor processor)
        {
            return m_value;
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }
    }
}
