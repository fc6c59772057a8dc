/*
 * ScriptableObject asset, created from the Skills/Passive menu, that holds the tuning for
 * AutoInjectorPassiveSkill and builds one through Create.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(AutoInjectorPassiveSkillConfig), menuName = "Skills/Passive/" + nameof(AutoInjectorPassiveSkillConfig), order = 0)]
    public class AutoInjectorPassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// Evaluated through SkillUtils.Calculate on each trigger to get the amount passed to
        /// ReduceCooldown on the other active skills.
        /// </summary>
        [SerializeField] private AttributeFormula m_cooldownAttributeFormula;
        [SerializeField] private AttributeFormula m_energyRechargeAttributeFormula;
        
        /// <summary>
        /// Used in the skill's Init to create the damage dealer on the owner's GameObject.
        /// </summary>
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        
        /// <summary>
        /// Copied into the skill's LayerMask and TargetMask during Init.
        /// </summary>
        [SerializeField] private LayerMask m_skillLayers;
        [SerializeField] private TargetBitMask m_skillTargetMask;

        public AttributeFormula CooldownAttributeFormula => m_cooldownAttributeFormula;
        public AttributeFormula EnergyRechargeAttributeFormula => m_energyRechargeAttributeFormula;
        
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        
        public LayerMask SkillLayers => m_skillLayers;
        public TargetBitMask SkillTargetMask => m_skillTargetMask;
        
        /// <summary>
        /// Each call returns a new skill instance that shares this config.
        /// </summary>
        public override BaseSkill Create()
        {
            return new AutoInjectorPassiveSkill(this);
        }
    }
}
