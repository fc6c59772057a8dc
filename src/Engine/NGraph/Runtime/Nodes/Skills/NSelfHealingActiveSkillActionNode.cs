/*
 * Binds the generic action node to the SelfHealingActiveSkillAction enum.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Skills;

namespace Engine.NGraph.Runtime.Nodes.Skills
{
    [NNodeAttribute("SelfHealingActiveSkillAction", "Skills", "#27AE60")]
    public class NSelfHealingActiveSkillActionNode : NActionNode<SelfHealingActiveSkillAction>
    {
    }
}
