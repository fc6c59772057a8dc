/*
 * Active skill whose Execute does nothing and returns false at once.
 */
using Game.Combat.Scripts.Skills.Base;

namespace Game.Combat.Scripts.Skills
{
    public class EmptyActiveSkill : BaseActiveSkill<EmptyActiveSkillConfig>
    {
        public EmptyActiveSkill(EmptyActiveSkillConfig config) : base(config)
        {
        }
        
        public override bool Execute()
        {
            return false;
        }
    }
}
