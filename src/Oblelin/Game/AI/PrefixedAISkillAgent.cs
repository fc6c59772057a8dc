/*
 * Narrows the base skill agent to skills that can enter a Prefixing state, and passes a prefix
 * notice on by key to the matching skill.
 */
using System;

namespace Oblelin.Game.AI
{
    public class PrefixedAISkillAgent<SkillEnum, SkillConfigClass, SkillClass> : BaseAISkillAgent<SkillEnum, SkillConfigClass, SkillClass>
        where SkillEnum : Enum
        where SkillConfigClass : BaseAISkillConfig<SkillEnum>
        where SkillClass : PrefixedAISkill<SkillEnum, SkillConfigClass>, new()
    {
        public PrefixedAISkillAgent(SkillConfigClass[] skillConfigs, SkillEnum nullSkillKey) 
            : base(skillConfigs, nullSkillKey)
        {
        }

        public virtual void OnSkillEnterPrefixion(SkillEnum skillKey)
        {
            // Looks up the skill stored under this key and switches it to Prefixing.
            m_skillDict[skillKey].OnEnterPrefixion();
        }
    }
}
