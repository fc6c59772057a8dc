using System;
using UnityEngine;
using Oblelin.Engine.General;
using Sirenix.Serialization;

namespace Oblelin.Engine.ActionGraph
{
    /// <summary>
    /// Represents an Enum value in a node graph.
    /// </summary>
    [System.Serializable]
    [Node("Gameplay", "Enum Node")]
    [NodeColor(0.44f, 0.37f, 5, 1)]
    public class EnumNode : PropertyNode<int>
    {
        #region Private Fields

        /// <summary>
        /// Defaults to System.Enum itself until a concrete enum is chosen or SetDefaultEnumType
        /// runs.
        /// </summary>
        [EnumType]
        [OdinSerializeAttribute]
        private Type m_enumType = typeof(Enum);

        #endregion
        #region Properties
        /// <summary>
        /// Expose the type the node is currently handling.
        /// </summary>
        public Type CurrentEnumType => m_enumType;

        /// <summary>
        /// Exposes the output so the chosen enum's integer value can be wired into inputs such as
        /// SwitchNode.
        /// </summary>
        public GraphProperty<int> EnumIntValue => m_output;

        #endregion

        #region Protected Methods
        /// <summary>
        /// Left empty, so reading the output returns whatever integer is stored in it.
        /// </summary>
        protected override void ResolveValue()
        {
        }
        #endregion

        #region Public Methods
        public void SetDefaultEnumType()
        {
            // Replaces any previously chosen type.
            m_enumType = typeof(Oblelin.Game.Interactions.InteractionType);
        }
        #endregion
    }
}
