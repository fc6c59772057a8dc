/*
 * Combines two condition nodes with a logical AND. The second input is evaluated only when the
 * first returns true, so side effects in m_b happen only in that case.
 */
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    [Node("Boolean", "And")]
    public class AndNode : ConditionNode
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
            return m_a.Evaluate() && m_b.Evaluate();
        }
        #endregion
    }
}
