/*
 * Inverts the result of a single connected condition node. The m_value input must be set before
 * Evaluate is called.
 */
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    [Node("Boolean", "Not")]
    public class NotNode : ConditionNode
    {
        #region Private Fields
        [OdinSerializeAttribute]
        [HideInInspector]
        ConditionNode m_value;
        #endregion

        #region Public methods
        public override bool Evaluate()
        {
            return !m_value.Evaluate();
        }
        #endregion
    }
}
