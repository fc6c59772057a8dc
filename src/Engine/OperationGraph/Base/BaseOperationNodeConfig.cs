/*
 * Asset base that creates a node for a target and carries an inspector comment.
 */
using UnityEngine;

namespace Engine.OperationGraph.Base
{
    public abstract class BaseOperationNodeConfig : ScriptableObject
    {
        [TextArea]
        [SerializeField]
        private string m_comment = string.Empty;

        public abstract BaseOperationNode Create(OperationObject target);
        
        /// <summary>
        /// Hook that nodes such as WhileCooldownUpdateNode pass their result through; it returns
        /// the result unchanged unless overridden.
        /// </summary>
        public virtual OperationResult Debug(OperationResult result)
        {
            return result;
        }
    }
}
