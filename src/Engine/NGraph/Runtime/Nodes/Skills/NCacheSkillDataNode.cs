/*
 * Copies the skill index and execute flag from the processor's WeaponInputData into a
 * CachedSkillData stored on the target. Later skill nodes read the skill index from it.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Weapons_New;

namespace Engine.NGraph.Runtime.Nodes.Skills
{
    /// <summary>
    /// Being a struct, it is copied on each read, so readers see the values taken at caching time.
    /// </summary>
    public struct CachedSkillData
    {
        public int Index { get; set; }
        public bool Execute { get; set; }
    }
    
    [NNodeAttribute("CacheSkillData", "Skills", "#27AE60")]
    public class NCacheSkillDataNode : NIONode
    {
        internal override NResult Run(NProcessor processor)
        {
            var inputData = NTarget.Get<WeaponInputData>(processor);

            var storedData = new CachedSkillData
            {
                Index = inputData.SkillIndex,
                Execute = inputData.IsSkillExecute
            };

            NTarget.Set(processor, storedData);

            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
