/*
 * Holds the tuning for the morale-spending burst skill and builds it through Create. It sets the
 * area dealer and its morale-based damage multiplier, a second dealer applied with its own layer
 * and target mask, a morale-based heal fraction, and an optional explosion effect with its sound.
 */
using System.Collections;
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "CantTouchItActiveSkillConfig", menuName = "Skills/Active/CantTouchItActiveSkillConfig", order = 0)]
    public class CantTouchItActiveSkillConfig : BaseActiveSkillConfig
    {
        [SerializeField] private AOEDamageDealerConfig m_damageDealerConfig;
        /// <summary>
        /// Has no default instance, unlike the other formulas here. Execute calls Calculate on it
        /// every time, so the asset must assign one.
        /// </summary>
        [SerializeReference] private BaseFormula m_damageMultiplierFormula;
        /// <summary>
        /// The result is multiplied by max health, so it is a fraction: 0.1 heals a tenth.
        /// </summary>
        [SerializeReference] private BaseFormula m_healPercentageFormula;
        [SerializeField] private BaseDamageDealerConfig m_stabilityDealerConfig;
        /// <summary>
        /// The sound is posted only when this effect is valid.
        /// </summary>
        [SerializeField] private SelfManagedVfxNullable m_explosionEffect;
        [SerializeField] private AK.Wwise.Event m_explosionEvent;
        /// <summary>
        /// Layer and mask for the second, buff dealer. The area dealer uses the masks the skill
        /// holds when it is created.
        /// </summary>
        [SerializeField] private LayerMask m_skillLayer;
        [SerializeField] private TargetBitMask m_skillTargetMask;

        public AOEDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        public BaseFormula DamageMultiplierFormula => m_damageMultiplierFormula;
        public BaseFormula HealPercentageFormula => m_healPercentageFormula;
        public BaseDamageDealerConfig StabilityDealerConfig => m_stabilityDealerConfig;
        public SelfManagedVfxNullable ExplosionEffect => m_explosionEffect;
        public AK.Wwise.Event ExplosionEvent => m_explosionEvent;
        public LayerMask SkillLayer => m_skillLayer;
        public TargetBitMask SkillTargetMask => m_skillTargetMask;
        public override BaseSkill Create() => new CantTouchItActiveSkill(this);

        #region Dropdown Filter

        private static IEnumerable FormulaEnumerable => FormulaSelectorContainer.GetFormulaSelector();

        #endregion
    }
}
