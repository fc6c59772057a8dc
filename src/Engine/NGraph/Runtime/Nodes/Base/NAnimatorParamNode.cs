/*
 * Base for nodes that address an animator parameter by name. Hash re-hashes m_name with
 * Animator.StringToHash on every access.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [Serializable]
    public abstract class NAnimatorParamNode : NInputNode
    {
        [SerializeField]
        private string m_name;
        public int Hash => UnityEngine.Animator.StringToHash(m_name);
    }
}
