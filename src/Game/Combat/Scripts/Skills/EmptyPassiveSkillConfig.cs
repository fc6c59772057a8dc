/*
 * Unity asset that creates the passive skill with no effect; it has no settings of its own.
 */
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(EmptyPassiveSkillConfig), 
        menuName = "Skills/Passive/" + nameof(EmptyPassiveSkillConfig), 
        order = 0)]
    public class EmptyPassiveSkillConfig : BasePassiveSkillConfig
    {
        public override BaseSkill Create()
        {
            return new EmptyPassiveSkill(this);
        }
    }
}
