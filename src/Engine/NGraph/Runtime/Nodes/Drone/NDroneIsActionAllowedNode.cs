/*
 * Binds the generic action-allowed check to the DroneAction enum.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Drone;

namespace Engine.NGraph.Runtime.Nodes.Drone
{
    [NNodeAttribute("DroneActionAllowed", "Drone", "#EC7063")]
    public class NDroneIsActionAllowedNode : NIsActionAllowedNode<DroneAction>
    {
    }
}
