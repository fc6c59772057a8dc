/*
 * Binds the generic action node to the DroneMovementAction enum.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Drone;

namespace Engine.NGraph.Runtime.Nodes.Drone
{
    [NNodeAttribute("DroneMovementAction", "Drone", "#48C9B0")]
    public class NDroneMovementActionNode : NActionNode<DroneMovementAction>
    {
    }
}
