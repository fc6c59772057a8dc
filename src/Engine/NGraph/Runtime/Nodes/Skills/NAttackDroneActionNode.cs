/*
 * Binds the generic action node to the AttackDroneAction enum.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Skills;

namespace Engine.NGraph.Runtime.Nodes.Skills
{
    [NNodeAttribute("AttackDroneAction", "Skills", "#27AE60")]
    public class NAttackDroneActionNode : NActionNode<AttackDroneAction>
    {
    }
}
