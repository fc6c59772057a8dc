/*
 * Binds the generic action-allowed check to the AttackDroneAction enum.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Skills;

namespace Engine.NGraph.Runtime.Nodes.Skills
{
    [NNodeAttribute("AttackDroneIsActionAllowed", "Skills", "#27AE60")]
    public class NAttackDroneIsActionAllowedNode : NIsActionAllowedNode<AttackDroneAction>
    {
    }
}
