/*
 * Unity asset that creates the active skill with no effect; it has no settings of its own.
 */
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(EmptyActiveSkillConfig), 
        menuName = "Skills/Active/" + nameof(EmptyActiveSkillConfig), 
        order = 0)]
    public class EmptyActiveSkillConfig : BaseActiveSkillConfig
    {
        public override BaseSkill Create()
        {
            return new EmptyActiveSkill(this);
        }
    }
}
