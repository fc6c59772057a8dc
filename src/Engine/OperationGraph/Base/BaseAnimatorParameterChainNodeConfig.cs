/*
 * Config naming an Animator parameter; Hash runs m_name through Animator.StringToHash on every
 * read.
 */
using UnityEngine;

namespace Engine.OperationGraph.Base
{
    public abstract class BaseAnimatorParameterChainNodeConfig : BaseChainOperationNodeConfig
    {
        [SerializeField]
        private string m_name;

        public int Hash => Animator.StringToHash(m_name);
    }
}
