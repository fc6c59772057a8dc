/*
 * Designer-edited asset that holds the chance formula and damage dealer config for
 * PanicPassiveSkill. Create builds the skill from it.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "PanicPassiveSkillConfig", menuName = "Skills/Passive/PanicPassiveSkillConfig")]
    public class PanicPassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// Passed to SkillUtils.Calculate and then to RandomExecuteUtils.ShouldExecute on each
        /// burning activation.
        /// </summary>
        public AttributeFormula ChanceFormula => m_chanceFormula;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        
        [SerializeField] private AttributeFormula m_chanceFormula;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        
        public override BaseSkill Create() => new PanicPassiveSkill(this);
    }
}
