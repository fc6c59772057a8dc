/*
 * Binds the generic action node to the DroneAction enum.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Drone;

namespace Engine.NGraph.Runtime.Nodes.Drone
{
    [NNodeAttribute("DroneAction", "Drone", "#48C9B0")]
    public class NDroneActionNode : NActionNode<DroneAction>
    {
    }
}
