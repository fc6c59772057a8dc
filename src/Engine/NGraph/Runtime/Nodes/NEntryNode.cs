/*
 * Graph entry node, flagged isEntry in its NNode attribute. Begin and End do nothing, and Run
 * completes at once and routes flow to its single Out output. Min(0) keeps the serialized Key
 * non-negative in the inspector. The constructor that takes an output lets code build an entry
 * already wired to a given output.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes
{
    [NNode("ENTRY", "Base", "#387c44", false, false, isEntry: true)]
    public class NEntryNode : NInputNode
    {
        public NEntryNode(NOutput output)
        {
            m_output = output;
        }

        public NEntryNode() { }
        
        public int Key => m_key;
        
        [SerializeField]
        [Min(0)]
        private int m_key = 0;
        
        [SerializeField]
        [HideInInspector]
        [Output(Name = "Out")]
        private NOutput m_output = new NOutput();

        internal override void Begin(NProcessor processor) { }

        internal override NResult Run(NProcessor processor)
        {
            return NResult.COMPLETE.SetOutput(m_output);
        }

        internal override void End(NProcessor processor) { }
    }
}
