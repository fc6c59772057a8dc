/*
 * Calls Init on the skill at the cached index of the processor's active-skill logic, then
 * completes through Output. The index comes from a cache node that ran earlier.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Skills.Base;

namespace Engine.NGraph.Runtime.Nodes.Skills
{
    [NNodeAttribute("SkillInit", "Skills", "#27AE60")]
    public class NSkillInitNode : NIONode
    {
        internal override NResult Run(NProcessor processor)
        {
            var storedData = NTarget.Get<CachedSkillData>(processor);
            var activeSkillLogic = NTarget.Get<BaseActiveSkillLogic>(processor);
            
            activeSkillLogic.Get(storedData.Index).Init();

            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
