using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    /// <summary>
    /// A node which represents a property.
    /// </summary>
    [NodeColor(0.05f, 0.1f, 0.55f, 1)]
    public abstract class PropertyNode : Node
    {
        #region Public Methods
        /// <summary>
        /// Must be called before the output is read, or reads return the stored value without
        /// resolving.
        /// </summary>
        public abstract void Bind();
        /// <summary>
        /// Must mirror Bind exactly; Bind without Release keeps the node subscribed, and Bind twice
        /// makes it resolve twice per read.
        /// </summary>
        public abstract void Release();
        #endregion
    }

    /// <summary>
    /// A node which represents a graph property.
    /// </summary>
    public abstract class PropertyNode<T> : PropertyNode
    {
        #region Private Fields
        [OutputAttribute]
        [HideInInspector]
        [SerializeField]
        protected GraphProperty<T> m_output = new GraphProperty<T>();
        #endregion

        #region Abstract Methods
        //Gets the value that is the contents of this node. 
        protected abstract void ResolveValue();
        #endregion

        #region Public Methods
        public override void Bind()
        {
            // Subscribes the node so every read of m_output first refreshes its value.
            m_output.onGetValue += ResolveValue;
        }

        public override void Release()
        {
            m_output.onGetValue -= ResolveValue;
        }
        #endregion
    }
}
