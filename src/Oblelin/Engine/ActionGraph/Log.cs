/*
 * Writes m_message to the Unity console and then passes control to m_next without waiting.
 */
using System.Threading.Tasks;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    [Node("Debug", "Log")]
    public class Log : ExecutionNode
    {
        #region Private Fields
        [HideInInspector]
        [OdinSerializeAttribute]
        private ExecutionNode m_next;

        [OdinSerializeAttribute]
        private string m_message;
        #endregion

        #region Public Methods
        public override Task<ExecutionNode> Execute()
        {
            Debug.Log(m_message);
            // An unconnected m_next is null, which makes this the last node of the run.
            return Task.FromResult( m_next);
        }
        #endregion
    }
}
