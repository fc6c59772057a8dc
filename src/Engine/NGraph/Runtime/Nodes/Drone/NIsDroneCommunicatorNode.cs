/*
 * Completes through True when the processor's DroneLogic target reports InConversation and through
 * False otherwise. It never stays RUNNING and changes nothing.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Drone;

namespace Engine.NGraph.Runtime.Nodes.Drone
{
    [NNodeAttribute("IsDroneCommunicator", "Drone", "#48C9B0")]
    public class NIsDroneCommunicatorNode : NTFNode
    {
        internal override NResult Run(NProcessor processor)
        {
            var script = NTarget.Get<DroneLogic>(processor);

            if (script.InConversation)
            {
                return NResult.COMPLETE.SetOutput(TrueOutput);
            }
            
            return NResult.COMPLETE.SetOutput(FalseOutput);
        }
    }
}
