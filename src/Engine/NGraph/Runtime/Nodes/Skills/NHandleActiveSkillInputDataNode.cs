/*
 * Caches the skill index and execute flag as the cache node does, then completes through True only
 * when the input asks to execute and that index is among the active skills.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;

namespace Engine.NGraph.Runtime.Nodes.Skills
{
    [NNodeAttribute("HandleActiveSkillInputData", "Skills", "#27AE60")]
    public class NHandleActiveSkillInputDataNode : NTFNode
    {
        internal override NResult Run(NProcessor processor)
        {
            var inputData = NTarget.Get<WeaponInputData>(processor);
            var activeSkills = NTarget.Get<BaseActiveSkillLogic>(processor);
            var storedData = new CachedSkillData
            {
                Index = inputData.SkillIndex,
                Execute = inputData.IsSkillExecute
            };

            // The data is stored before the check, so the cache is updated on both outcomes.
            NTarget.Set(processor, storedData);

            // Because && short-circuits, Contains is not called when the execute flag is false.
            if (inputData.IsSkillExecute && activeSkills.Contains(inputData.SkillIndex))
            {
                return NResult.COMPLETE.SetOutput(TrueOutput);
            }
            
            return NResult.COMPLETE.SetOutput(FalseOutput);
        }
    }
}
