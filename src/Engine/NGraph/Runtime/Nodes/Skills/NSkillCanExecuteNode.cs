/*
 * Gets the skill at the cached index from the active-skill logic and completes through True when
 * CanExecute returns true, else through False. It relies on CachedSkillData having been set
 * earlier on the same target.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Skills.Base;

namespace Engine.NGraph.Runtime.Nodes.Skills
{
    [NNodeAttribute("SkillCanExecute", "Skills", "#27AE60")]
    public class NSkillCanExecuteNode : NTFNode
    {
        internal override NResult Run(NProcessor processor)
        {
            var storedData = NTarget.Get<CachedSkillData>(processor);
            var activeSkillLogic = NTarget.Get<BaseActiveSkillLogic>(processor);

            if (activeSkillLogic.Get(storedData.Index).CanExecute())
            {
                return NResult.COMPLETE.SetOutput(TrueOutput);
            }

            return NResult.COMPLETE.SetOutput(FalseOutput);
        }
    }
}
