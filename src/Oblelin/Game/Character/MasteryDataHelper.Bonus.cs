/*
 * Builds a stat-to-value map for a mastery. It asks the tooltip configuration which stat keys the
 * mastery raises, choosing the lookup by the enum's runtime type. Then it reads each key's current
 * value from the entity's combat stats. The entity's stats are read as they are now, so the values
 * include whatever is already applied.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Configs;
using Unity.Entities;

namespace Oblelin.Game.Character
{
    public static partial class MasteryDataHelper
    {
        /// <summary>
        /// The stats a mastery raises, as the tooltip configuration lists them, each with the
        /// entity's current value. The entity must have a CombatStatsComponent.
        /// </summary>
        public static IReadOnlyDictionary<StatKey, float> GetMasteryBonus<T>(Entity entity, T mastery) where T : Enum
        {
            var config = SingletonScriptableObject<TooltipUIConfiguration>.Instance;
            // An enum of any other type matches neither case, gets an empty key list and so
            // returns an empty dictionary.
            IReadOnlyList<StatKey> keys = mastery switch
            {
                WeaponType weaponType => config.GetMasteryBonus(weaponType),
                NonCombatMasteryType nonCombatMasteryType => config.GetMasteryBonus(nonCombatMasteryType),
                _ => Array.Empty<StatKey>()
            };

            var combatStats = ECS.GetObject<CombatStatsComponent>(entity);
            // Sized to the key count; a key listed twice overwrites its own entry with the same
            // value.
            var bonuses = new Dictionary<StatKey, float>(keys.Count);
            for (int i = 0; i < keys.Count; i++)
            {
                bonuses[keys[i]] = combatStats[keys[i]];
            }

            return bonuses;
        }
    }
}
