/*
 * Branches execution on a condition node. It returns m_true when the condition evaluates to true
 * and m_false otherwise.
 */
using System;
using System.Threading.Tasks;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    [Node("Branching", "If")]
    public class IfNode : ExecutionNode
    {
        #region Private Fields
        [OdinSerializeAttribute]
        [HideInInspector]
        ExecutionNode m_true;

        [OdinSerializeAttribute]
        [HideInInspector]
        ExecutionNode m_false;

        [HideInInspector]
        [OdinSerializeAttribute]
        ConditionNode m_condition;
        #endregion

        #region Public Methods
        public override Task<ExecutionNode> Execute()
        {
            // A missing condition throws an exception, which Executor.Run logs before ending the
            // run.
            if (m_condition == null)
            {
                throw new Exception("[IfNode] Condition can not be null.");
            }

            if (m_condition.Evaluate())
            {
                return Task.FromResult( m_true);
            }

            // If m_false is unconnected, the null result ends the run.
            return Task.FromResult( m_false);
        }
        #endregion
    }
}
