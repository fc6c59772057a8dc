using System;
using UnityEngine;



namespace Oblelin.Engine.ActionGraph
{
    /// <summary>
    /// A node that is used to access a particular graph property in a type-safe manner.
    /// Note that the property that is bound to a blackboard property node should not be reused.
    /// </summary>
    [Serializable]
    public class BlackboardPropertyNode<T> : PropertyNode<T>, IBlackboardPropertyNode
    {
        #region Private Fields
        /// <summary>
        /// Hidden from the inspector because the binding is set once through the constructor.
        /// </summary>
        [SerializeField, HideInInspector]
        private IGraphProperty m_property;
        #endregion

        #region Properties
        /// <summary>
        /// The property that will be resolved at runtime.
        /// </summary>
        public IGraphProperty Property
        {
            get { return m_property; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Binds the node to one blackboard property for its lifetime; the field has no setter, so
        /// rebinding means a new node.
        /// </summary>
        public BlackboardPropertyNode(IGraphProperty property)
        {
            m_property = property;
        }
        #endregion

        #region Protected Methods
        protected override void ResolveValue()
        {
            // The cast throws InvalidCastException when the property's stored value is not a T,
            // and a null Property throws before that.
            m_output.Value = (T)(Property).Value;
        }
        #endregion
    }
}
