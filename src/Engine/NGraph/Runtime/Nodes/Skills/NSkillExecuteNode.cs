/*
 * Executes the skill at the cached index on each tick and stays RUNNING while Execute returns
 * true, completing through Output on the first false.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Skills.Base;

namespace Engine.NGraph.Runtime.Nodes.Skills
{
    [NNodeAttribute("SkillExecute", "Skills", "#27AE60")]
    public class NSkillExecuteNode : NIONode
    {
        internal override NResult Run(NProcessor processor)
        {
            var storedData = NTarget.Get<CachedSkillData>(processor);
            var activeSkillLogic = NTarget.Get<BaseActiveSkillLogic>(processor);
            
            // Execute runs again on every Run call, not just once.
            if (activeSkillLogic.Get(storedData.Index).Execute())
            {
                return NResult.RUNNING;
            }

            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
