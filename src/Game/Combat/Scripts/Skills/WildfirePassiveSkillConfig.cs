/*
 * Designer-edited asset that holds the cooldown bonus formula for WildfirePassiveSkill. Create
 * builds the skill from it.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "WildfirePassiveSkillConfig", menuName = "Skills/Passive/WildfirePassiveSkillConfig")]
    public class WildfirePassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// Calculated on each trigger and subtracted from every active skill's cooldown.
        /// </summary>
        public AttributeFormula CooldownBonusFormula => m_cooldownBonus;

        [SerializeField] private AttributeFormula m_cooldownBonus;

        public override BaseSkill Create() => new WildfirePassiveSkill(this);
    }
}
