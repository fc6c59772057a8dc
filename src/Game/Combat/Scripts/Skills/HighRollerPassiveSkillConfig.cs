/*
 * Holds the tuning for the high-roller passive and builds it through Create. It sets a duration
 * for damage detection and an attribute-based formula for a cooldown bonus.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SocializerSkills;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "HighRollerPassiveSkillConfig", menuName = "Skills/Passive/HighRollerPassiveSkillConfig", order = 0)]
    public class HighRollerPassiveSkillConfig : BasePassiveSkillConfig
    {
        [SerializeField] private float m_detectDamageDuration;
        [SerializeField] private AttributeFormula m_cooldownBonusFormula;

        public float DetectDamageDuration => m_detectDamageDuration;
        public AttributeFormula CooldownBonusFormula => m_cooldownBonusFormula;

        public override BaseSkill Create() => new HighRollerPassiveSkill(this);
    }
}
