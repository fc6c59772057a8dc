/*
 * Combines two condition nodes with a logical OR. The second input is evaluated only when the
 * first returns false, so its side effects happen only in that case.
 */
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    [Node("Boolean", "Or")]
    public class OrNode : ConditionNode
    {
        #region Private Fields
        [OdinSerializeAttribute]
        [HideInInspector]
        ConditionNode m_a;

        [OdinSerializeAttribute]
        [HideInInspector]
        ConditionNode m_b;
        #endregion

        #region Public methods
        public override bool Evaluate()
        {
            return m_a.Evaluate() || m_b.Evaluate();
        }
        #endregion
    }
}
