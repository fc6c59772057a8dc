/*
 * Asset that pairs a damage affect with the slot it goes into, and creates the passive skill that
 * applies them. The affect is serialized by reference, so any subclass can be assigned.
 */
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "DamageAffectPassiveSkillConfig", menuName = "Skills/Passive/DamageAffectPassiveSkillConfig")]
    public class DamageAffectPassiveSkillConfig : BasePassiveSkillConfig
    {
        [SerializeField]
        private DamageAffectType m_affectType;

        [SerializeReference]
        private BaseDamageAffect m_affect;

        public DamageAffectType AffectType => m_affectType;

        public BaseDamageAffect Affect => m_affect;
        
        public override BaseSkill Create()
        {
            return new DamageAffectPassiveSkill(this);
        }
    }
}
