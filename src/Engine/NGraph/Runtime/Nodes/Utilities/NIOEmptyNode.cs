/*
 * Pass-through node with a single unnamed output. Each Run completes immediately through that
 * output without touching the target.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Utilities
{
    [NNodeAttribute("IO", "Utilities", "#34495E")]
    public class NIOEmptyNode : NInputNode
    {
        [HideInInspector]
        [SerializeField]
        [Output(Name = "", ShowDelay = false)]
        private NOutput m_output = new NOutput();

        internal override NResult Run(NProcessor processor)
        {
            return NResult.COMPLETE.SetOutput(m_output);
        }
    }
}
