/*
 * Extends the base AI skill with a Prefixing state, which OnEnterPrefixion sets, and lets Fail act
 * from that state as well as from Running.
 */
using System;

namespace Oblelin.Game.AI
{
    public class PrefixedAISkill<SkillEnum, SkillConfigClass> : BaseAISkill<SkillEnum, SkillConfigClass>
        where SkillEnum : Enum
        where SkillConfigClass : BaseAISkillConfig<SkillEnum>
    {
        internal override void Fail()
        {
            if (State == AISkillState.Running || State == AISkillState.Prefixing)
            {
                // A set m_failFunc replaces OnFail rather than running before it.
                if (m_failFunc != null)
                {
                    m_failFunc();
                    return;
                }

                OnFail();
            }
        }

        internal void OnEnterPrefixion()
        {
            State = AISkillState.Prefixing;
        }
    }
}
