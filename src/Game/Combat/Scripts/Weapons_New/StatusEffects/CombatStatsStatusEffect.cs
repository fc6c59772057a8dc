/*
 * Timed status effect that gives each instance its own Value and Multiplier stat components, both
 * built with their default constructor here, with its countdown taken from the config's duration.
 */
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.General.Scripts.Player.Base;

using Oblelin.Game.Character;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    public class CombatStatsStatusEffect : BaseStatusEffect<CombatStatsStatusEffectConfig>
    {
        public CombatStatsComponent Value { get; } = new CombatStatsComponent();
        
        public CombatStatsComponent Multiplier { get; } = new CombatStatsComponent();

        public CombatStatsStatusEffect(CombatStatsStatusEffectConfig config) : base(config)
        {
        }

    }
}
