/*
 * Entry point that Executor.Run always begins from. It does no work of its own and returns m_next
 * at once.
 */
using System;
using System.Threading.Tasks;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    /// <summary>
    /// The starting point for a graph.
    /// </summary>
    [System.Serializable]
    [Node("Hidden", "Start")]
    [NodeColor(0.55f, 0.05f, 0.1f, 1)]
    public class StartNode : ExecutionNode
    {
        #region Private Fields
        [HideInInspector]
        [OdinSerializeAttribute]
        private ExecutionNode m_next;
        #endregion

        #region Public Methods
        public override Task<ExecutionNode> Execute()
        {
            // If m_next is unconnected, the run ends right after the start node.
            return Task.FromResult(m_next);
        }
        #endregion
    }
}
