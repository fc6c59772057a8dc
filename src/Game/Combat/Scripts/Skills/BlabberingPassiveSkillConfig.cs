/*
 * Holds the tuning for the area-check passive and builds it through Create. It sets the radius,
 * interval and physics layer of the sphere search, and the target mask that filters the
 * damageables found. It also holds the enemy count that must be exceeded, a morale-based chance
 * formula, and the dealer configs, of which one is picked at random for each activation.
 */
using System.Collections;
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "BlabberingPassiveSkillConfig", menuName = "Skills/Passive/BlabberingPassiveSkillConfig", order = 0)]
    public class BlabberingPassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// Activation needs strictly more targets than this value.
        /// </summary>
        [SerializeField] private int m_enemyCount;
        [SerializeField] private float m_searchRadius;
        [SerializeField] private float m_searchInterval;
        [SerializeField] private LayerMask m_skillLayer;
        [SerializeField] private TargetBitMask m_skillTargetMask;
        /// <summary>
        /// Receives the owner's morale count, and its result is used as the roll chance. It
        /// defaults to FormulaReturnsOne when the asset sets none.
        /// </summary>
        [SerializeReference] private BaseFormula m_chanceFormula = new FormulaReturnsOne();
        [SerializeField] private BaseDamageDealerConfig[] m_damageDealerConfigs;

        public int EnemyCount => m_enemyCount;
        public float SearchRadius => m_searchRadius;
        public float SearchInterval => m_searchInterval;
        public LayerMask SkillLayer => m_skillLayer;
        public TargetBitMask SkillTargetMask => m_skillTargetMask;
        public BaseFormula ChanceFormula => m_chanceFormula;
        public BaseDamageDealerConfig[] DamageDealerConfigs => m_damageDealerConfigs;
        public override BaseSkill Create() => new BlabberingPassiveSkill(this);


        #region Dropdown Filter

        private static IEnumerable FormulaEnumerable => FormulaSelectorContainer.GetFormulaSelector();

        #endregion
    }
}
