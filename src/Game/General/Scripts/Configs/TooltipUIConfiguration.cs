/*
 * Supplies the stat keys each mastery grants, kept in two inspector-edited tables: combat
 * masteries keyed by WeaponType and non-combat masteries keyed by NonCombatMasteryType. Both
 * overloads search their table for the first pack whose MasteryCategory matches. They return that
 * pack's key array, or a new empty array when no pack matches.
 */
using Oblelin.Engine;
using Oblelin.Engine.Tooling;
using Oblelin.Game.Character;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New.Weapons;
using System.Collections.Generic;
using UnityEngine;

namespace Game.General.Scripts.Configs
{
    [CreateAssetMenu(menuName = "Oblelin/Tooltip UI Configuration")]
    public class TooltipUIConfiguration : SingletonScriptableObject<TooltipUIConfiguration>
    {
        [EnumArray(typeof(WeaponType))]
        [SerializeField] private CombatMasteryBonusPack[] m_combatMasteryBonusPacks;
        
        [SerializeField]
        [EnumArray(typeof(NonCombatMasteryType))]
        private NoncombatMasteryBonusPack[] m_nonCombatMasteryBonusPacks;
        
        /// <summary>
        /// The argument type chooses the overload, so passing a WeaponType always reads the combat
        /// table.
        /// </summary>
        public IReadOnlyList<StatKey> GetMasteryBonus(WeaponType mastery)
        {
            var index = m_combatMasteryBonusPacks.FindIndex(pair => pair.MasteryCategory == mastery);

            if (index <= -1)
            {
                return new StatKey[] { };
            }

            return m_combatMasteryBonusPacks[index].BonusKeys;
        }
        
        /// <summary>
        /// Uses the same lookup over the non-combat table, so a mastery type with no configured
        /// pack yields an empty list rather than failing.
        /// </summary>
        public IReadOnlyList<StatKey> GetMasteryBonus(NonCombatMasteryType mastery)
        {
            var index = m_nonCombatMasteryBonusPacks.FindIndex(pair => pair.MasteryCategory == mastery);

            if (index <= -1)
            {
                return new StatKey[] { };
            }

            return m_nonCombatMasteryBonusPacks[index].BonusKeys;
        }

        /// <summary>
        /// Entries pair a mastery with the stat keys it grants. A duplicate MasteryCategory is
        /// never reached, because the lookup stops at the first match.
        /// </summary>
        [System.Serializable]
        public struct CombatMasteryBonusPack
        {
            public WeaponType MasteryCategory;
            public StatKey[] BonusKeys;
        }

        [System.Serializable]
        public struct NoncombatMasteryBonusPack
        {
            public NonCombatMasteryType MasteryCategory;
            public StatKey[] BonusKeys;
        }
    }
}
