/*
 * Polls a condition node until it is true or the node is canceled, then returns m_nextNode.
 */
using System;
using System.Threading.Tasks;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    [Node("Gameplay", "WaitUntil")]
    public class WaitUntil : ExecutionNode
    {
        #region Private Fields
        [SerializeField]
        private float m_checkInterval;

        [OdinSerializeAttribute]
        [HideInInspector]
        private ConditionNode m_condition;

        [OdinSerializeAttribute]
        [HideInInspector]
        ExecutionNode m_nextNode;
        #endregion

        #region Public Methods
        public async override Task<ExecutionNode> Execute()
        {
            while (!Canceled)
            {
                // The condition is checked before the first delay, so a condition that is already
                // true passes straight through.
                if (m_condition.Evaluate())
                {
                    break;
                }
                // The interval is in seconds, so 0.25 means a 250 ms pause between checks.
                await Task.Delay((int)(m_checkInterval * 1000.0f));
            }
            return m_nextNode;
        }
        #endregion
    }
}
