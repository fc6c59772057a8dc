/*
 * Resets the cooldown of the processor's BaseSkill target, which is not chosen by cached index,
 * and completes through Output.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Skills.Base;

namespace Engine.NGraph.Runtime.Nodes.Skills
{
    [NNodeAttribute("SkillResetCooldown", "Skills", "#27AE60")]
    public class NSkillResetCooldownNode : NIONode
    {
        internal override NResult Run(NProcessor processor)
        {
            NTarget.Get<BaseSkill>(processor).ResetCooldown();
            
            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
