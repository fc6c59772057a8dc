/*
 * Yields a fixed boolean that is set on the serialized node, so it returns the same result on
 * every evaluation.
 */
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    [Node("Boolean", "Constant")]
    public class ConditionConstant : ConditionNode
    {
        [OdinSerializeAttribute]
        private bool m_value;

        public override bool Evaluate()
        {
            return m_value;
        }
    }
}
