/*
 * Nodes that post or stop an AK.Wwise.Event on a GameObject. Both values come from generated
 * parameters and are resolved for each processor when the node runs. Each node completes on its
 * single Complete output whether or not an event was resolved.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Wwise
{
    public abstract class NWwiseNode : NBaseParamNode<NGeneratedParam<AK.Wwise.Event>>
    {
        public NGeneratedParam<GameObject> GameObjectParam => m_gameObjectParam;

        public NOutput Output => m_output;
        
        [SerializeField]
        private NGeneratedParam<GameObject> m_gameObjectParam;

        [HideInInspector]
        [SerializeField]
        [Output(Name = "Complete")]
        private NOutput m_output = new NOutput();
    }
    
    [NNode("WwisePostEventNode", "Wwise")]
    public class NWwisePostEventNode : NWwiseNode
    {
        internal override NResult Run(NProcessor processor)
        {
            // If the event resolves to null, the null-conditional skips the call, and the
            // GameObject parameter is not evaluated either.
            Param.GetValue(processor)?.Post(GameObjectParam.GetValue(processor));

            return NResult.COMPLETE.SetOutput(Output);
        }
    }
    
    [NNode("WwiseStopEventNode", "Wwise")]
    public class NWwiseStopEventNode : NWwiseNode
    {
        internal override NResult Run(NProcessor processor)
        {
            Param.GetValue(processor)?.Stop(GameObjectParam.GetValue(processor));

            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
