/*
 * Adds the single Complete output that animator setter nodes route through after they write their
 * parameter.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    public abstract class NAnimatorGetSetParamNode : NAnimatorParamNode
    {
        [HideInInspector]
        [SerializeField]
        [Output(Name = "Complete")]
        private NOutput m_output = new NOutput();
        public NOutput Output => m_output;
    }
}
