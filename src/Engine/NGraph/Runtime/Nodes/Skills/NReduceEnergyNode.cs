/*
 * Calls ReduceEnergy on the processor's BaseSkill target, not on a skill chosen by cached index,
 * then completes through Output.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Skills.Base;

namespace Engine.NGraph.Runtime.Nodes.Skills
{
    [NNodeAttribute("ReduceEnergy", "Skills", "#27AE60")]
    public class NReduceEnergyNode : NIONode
    {
        internal override NResult Run(NProcessor processor)
        {
            NTarget.Get<BaseSkill>(processor).ReduceEnergy();
            
            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
