/*
 * Branches execution on an integer input, choosing the successor from a list of enum value to node
 * pairs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Oblelin.Engine.General;
using Oblelin.Engine.Tooling;

namespace Oblelin.Engine.ActionGraph
{
    [Node("Branching", "Switch")]
    public class SwitchNode : ExecutionNode
    {
        #region Private Fields

        /// <summary>
        /// Execute never reads this type; it is only exposed through CurrentEnumType.
        /// </summary>
        [SerializeField][EnumType]
        private Type m_enumType = typeof(Oblelin.Game.Interactions.InteractionType);

        [SerializeField]
        [InputAttribute]
        [HideInInspector]
        private GraphProperty<int> m_inputIntProperty;

        [SerializeField]
        [ReflectionHandle("ValueList")]
        [HideInInspector]
        private List<EnumExecution> m_next = new List<EnumExecution>();
        #endregion

        #region Properties
        /// <summary>
        /// Expose the type the node is currently handling.
        /// </summary>
        public Type CurrentEnumType => m_enumType;

        #endregion
        #region Public Methods
        public override Task<ExecutionNode> Execute()
        {
            // An unconnected input is treated as -1, which matches only an entry whose EnumValue
            // is -1.
            int inputNodeValue = m_inputIntProperty != null ? m_inputIntProperty.Value: -1;


            // The first matching entry wins. For example, an input of 2 against entries with
            // values [0, 2, 2] returns the Next of the entry at index 1.
            for (int i = 0; i < m_next.Count; ++i)
            {
                if (m_next[i].EnumValue == inputNodeValue)
                {
                    return Task.FromResult(m_next[i].Next);
                }
            }

            // When nothing matches, returning null ends the executor's run.
            return Task.FromResult<ExecutionNode>(null);
        }
        #endregion

        /// <summary>
        /// A mapping of int* -> ExecutionNode, where * is an enum value.
        /// </summary>
        [System.Serializable]
        public class EnumExecution
        {
            [SerializeField]
            public int m_enumValue;

            /// <summary>
            /// EnumValue and the public field m_enumValue share the same storage.
            /// </summary>
            public int EnumValue { get => m_enumValue; set => m_enumValue = value; }

            [SerializeField]
            [ReflectionHandle("Next")]
            public ExecutionNode Next;

            public ExecutionNode NextNode { get => Next; }
        }
    }
}
