/*
 * Holds the tuning for the shield passive and builds it through Create. It holds the affect
 * template that is copied for each skill, and the dealer and morale-based multiplier used when the
 * shield fires. It also sets the health fraction restored, the layer and target mask put on the
 * skill, and an optional heal effect with its sound.
 */
using System.Collections;
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "CharacterShieldPassiveSkillConfig", menuName = "Skills/Passive/CharacterShieldPassiveSkillConfig", order = 0)]
    public class CharacterShieldPassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// Init calls GetCopy on this and casts the result, so the asset must assign one.
        /// </summary>
        [SerializeReference] private CharacterShieldDamageAffect m_affect;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        [SerializeReference] private BaseFormula m_shieldMultiplierFormula = new FormulaReturnsOne();
        /// <summary>
        /// The fraction of max health that health is set to, not added: 0.5 on a max of 300 gives
        /// 150.
        /// </summary>
        [Range(0, 1), SerializeField] private float m_healPercentage;
        [SerializeField] private LayerMask m_skillLayers;
        [SerializeField] private TargetBitMask m_skillTargetMask;
        /// <summary>
        /// The heal sound is posted only when this effect is valid.
        /// </summary>
        [SerializeField] private SelfManagedVfxNullable m_healVfx;
        [SerializeField] private AK.Wwise.Event m_healEvent;

        public CharacterShieldDamageAffect Affect => m_affect;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        public BaseFormula ShieldMultiplierFormula => m_shieldMultiplierFormula;
        public float HealPercentage => m_healPercentage;
        public LayerMask SkillLayers => m_skillLayers;
        public TargetBitMask SkillTargetMask => m_skillTargetMask;
        public SelfManagedVfxNullable HealVfx => m_healVfx;
        public AK.Wwise.Event HealEvent => m_healEvent;

        public override BaseSkill Create() => new CharacterShieldPassiveSkill(this);

        #region Dropdown Filter

        private static IEnumerable FormulaEnumerable => FormulaSelectorContainer.GetFormulaSelector();

        #endregion
    }
}
