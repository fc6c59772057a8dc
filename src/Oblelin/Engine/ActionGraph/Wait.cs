/*
 * Delays for m_waitTime seconds and then returns m_nextNode.
 */
using System;
using System.Threading.Tasks;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    [Node("Gameplay", "WaitTime")]
    public class Wait : ExecutionNode
    {
        #region Private Fields
        [SerializeField]
        private float m_waitTime;

        [OdinSerializeAttribute]
        [HideInInspector]
        ExecutionNode m_nextNode;
        #endregion

        #region Public Methods
        public async override Task<ExecutionNode> Execute()
        {
            // The delay is skipped only if the node was canceled before Execute. A cancel during
            // the delay does not shorten it.
            if (!Canceled)
            {
                // Seconds are converted to milliseconds, so 1.5 becomes 1500.
                await Task.Delay((int)(m_waitTime * 1000.0f));
            }
            return m_nextNode;
        }
        #endregion
    }
}
