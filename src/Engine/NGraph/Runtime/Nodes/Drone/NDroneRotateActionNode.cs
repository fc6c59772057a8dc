/*
 * Binds the generic action node to the DroneRotateAction enum.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Drone;

namespace Engine.NGraph.Runtime.Nodes.Drone
{
    [NNodeAttribute("DroneRotateAction", "Drone", "#48C9B0")]
    public class NDroneRotateActionNode : NActionNode<DroneRotateAction>
    {
    }
}
