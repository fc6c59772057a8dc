/*
 * Unity asset for the burst drone skill. It holds a burst length and a damage multiplier, both
 * kept at zero or above in the inspector, and creates the skill.
 */
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(BurstDamageDroneSkillConfig), 
        menuName = "Skills/Drone/" + nameof(BurstDamageDroneSkillConfig), 
        order = 0)]
    public class BurstDamageDroneSkillConfig : BaseActiveSkillConfig
    {
        [SerializeField, Min(0f)] private float m_burstDuration;
        [SerializeField, Min(0f)] private float m_damageMultiplier;

        public float BurstDuration => m_burstDuration;
        public float DamageMultiplier => m_damageMultiplier;
        
        public override BaseSkill Create()
        {
            return new BurstDamageDroneSkill(this);
        }
    }
}
