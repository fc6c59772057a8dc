/*
 * Input node base adding one unnamed output for derived nodes to continue through.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    public abstract class NIONode : NInputNode
    {
        [SerializeField, Output(Name = ""), HideInInspector]
        private NOutput m_output = new NOutput();

        public NOutput Output => m_output;
    }
}
