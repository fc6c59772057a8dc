/*
 * Supplies a fixed InteractionType to graph nodes: GetValue returns the serialized field and
 * ignores the processor. GetIntValue gives IEnum callers its numeric value.
 */
using UnityEngine;
using Oblelin.Game.Interactions;

namespace Engine.NGraph.Runtime.Generated
{
    public class NOblelinGameInteractionsInteractionTypeConstEnumParam : NConstGeneratedParam<InteractionType>, IEnum
    {
        [SerializeField] private InteractionType m_value;

        public override InteractionType GetValue(NProcessor processor)
        {
            return m_value;
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }
    }
}
