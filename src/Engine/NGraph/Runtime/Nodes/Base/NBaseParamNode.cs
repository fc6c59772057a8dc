/*
 * Base for nodes driven by one serialized parameter of type T, with overridable hooks for
 * validating the parameter and reacting when it changes.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    public abstract class NBaseParamNode<T> : NInputNode where T : NParam
    {
        [SerializeField]
        private T m_param;
        public T Param => m_param;

        protected virtual bool ValidParam(NParam param) => param is T;

        protected virtual void OnParamChange()
        {
        }
    }
}
