/*
 * Checks HasEnergy for the skill index cached earlier on the target and completes through True or
 * False. A cache node must run first on this target for the index to be meaningful.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Skills.Base;

namespace Engine.NGraph.Runtime.Nodes.Skills
{
    [NNodeAttribute("HasEnergy", "Skills", "#27AE60")]
    public class NHasEnergyNode : NTFNode
    {
        internal override NResult Run(NProcessor processor)
        {
            var storedData = NTarget.Get<CachedSkillData>(processor);
            var activeSkillLogic = NTarget.Get<BaseActiveSkillLogic>(processor);
            
            if (activeSkillLogic.HasEnergy(storedData.Index))
            {
                return NResult.COMPLETE.SetOutput(TrueOutput);
            }

            return NResult.COMPLETE.SetOutput(FalseOutput);
        }
    }
}
