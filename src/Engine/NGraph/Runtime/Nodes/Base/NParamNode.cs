/*
 * Holds one serialized parameter of type T, exposed read-only through Param.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    public abstract class NParamNode<T> : NInputNode where T : NParam
    {
        [SerializeField] T m_param;

        public T Param => m_param;
    }
}
