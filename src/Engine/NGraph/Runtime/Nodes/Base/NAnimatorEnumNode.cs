/*
 * Base for animator nodes that hold a serialized enum value.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [Serializable]
    public abstract class NAnimatorEnumNode<T> : NAnimatorGetSetParamNode where T : Enum
    {
        [SerializeField]
        private T m_value;
        /// <summary>
        /// Unboxing to int throws unless the enum's underlying type is int.
        /// </summary>
        public int Value => (int) (object) m_value;
    }
}
