/*
 * Buff config asset listing the stats a combat-stats effect changes: each StatData entry names a
 * stat key, an attribute, a data type and a multiplier formula. Create wraps the asset in a new
 * CombatStatsStatusEffect. The group comes from the buff base and the status type from a
 * serialized field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Game.Character;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.General.Scripts.Player.Base;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Assertions;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    [CreateAssetMenu(fileName = "CombatStatsStatusEffectConfig", menuName = "Skills/StatusEffects/CombatStatsStatusEffectConfig", order = 0)]
    public class CombatStatsStatusEffectConfig : BaseBuffStatusEffectConfig
    {
        /// <summary>
        /// One editable stat entry; its formula is stored by reference so any BaseFormula subclass
        /// fits, and it defaults to FormulaReturnsOne, giving 1 at the default factor.
        /// </summary>
        [System.Serializable]
        public class StatData
        {
            /// <summary>
            /// Holds every StatKey value, read once when the class is first initialized.
            /// </summary>
            private static IEnumerable StatEnumerable = Enum.GetValues(typeof(StatKey));
            
            private static IEnumerable FormulaEnumerable => FormulaSelectorContainer.GetFormulaSelector();

            public StatKey Stat => m_stat;

            public CharacterAttribute Attribute => m_attribute;

            public BaseFormula MultiplierFormula => m_multiplierFormula;

            public StatDataType Type => m_type;

            [SerializeReference] 
            private BaseFormula m_multiplierFormula = new FormulaReturnsOne();
            
            [SerializeField] 
            private StatDataType m_type;
            
            [SerializeField] 
            private CharacterAttribute m_attribute;
            
            [SerializeField] 
            private StatKey m_stat;
        }

        [SerializeField] 
        private StatusEffectType m_statusEffectType;
        
        [SerializeField] 
        private List<StatData> m_statDataList;

        public override StatusEffectType StatusEffectType => m_statusEffectType;
        
        /// <summary>
        /// Exposes the serialized list as read-only, without copying it.
        /// </summary>
        public IReadOnlyList<StatData> StatsDataList => m_statDataList;

        public override BaseStatusEffect Create()
        {
            return new CombatStatsStatusEffect(this);
        }
        
        /// <summary>
        /// Builds the eight-entry list of status types offered for combat-stats effects, pairing
        /// each label with its enum value.
        /// </summary>
        static CombatStatsStatusEffectConfig()
        {
            CombatStatsStatusEffectTypes = new ValueDropdownList<StatusEffectType>
            {
                {"None",StatusEffectType.NONE},
                {"LOCK_ON",StatusEffectType.LOCK_ON},
                {"SLOW",StatusEffectType.SLOW},
                {"DAZE",StatusEffectType.DAZE},
                {"VULNERABLE",StatusEffectType.VULNERABLE},
                {"MORALE",StatusEffectType.MORALE},
                {"CRIT_BONUS",StatusEffectType.CRIT_BONUS},
                {"REGENERATION",StatusEffectType.REGENERATION},
            };
        }
        
        private static IEnumerable CombatStatsStatusEffectTypes;
    }
}
