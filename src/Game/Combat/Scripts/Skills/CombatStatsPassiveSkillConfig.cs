/*
 * Unity asset holding the status effect config applied to the owner, and creating the combat stats
 * skill from it.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.Damages;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(CombatStatsPassiveSkillConfig), 
        menuName = "Skills/Passive/" + nameof(CombatStatsPassiveSkillConfig), 
        order = 0)]
    public class CombatStatsPassiveSkillConfig : BasePassiveSkillConfig
    {
        [SerializeField] private CombatStatsStatusEffectDamageConfig m_effectDamageConfig;
        public CombatStatsStatusEffectDamageConfig EffectDamageConfig => m_effectDamageConfig;
        
        public override BaseSkill Create()
        {
            return new CombatStatsPassiveSkill(this);
        }
    }
}
