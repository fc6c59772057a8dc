/*
 * Event-bus events for mastery level-ups and for mastery points received or applied, each carrying
 * the character entity, the mastery type and an amount.
 */
using Oblelin.Engine.Events;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Unity.Entities;

namespace Game.Character.Scripts.Mastery
{
    public class MasteryEvents
    {
        public static readonly EventBusEvent<(Entity, NonCombatMasteryType, int)> NONCOMBAT_MASTERY_LEVEL_UP =
            new EventBusEvent<(Entity, NonCombatMasteryType, int)>();

        public static readonly EventBusEvent<(Entity, WeaponType, int)>
            WEAPON_MASTERY_LEVEL_UP =
                new EventBusEvent<(Entity, WeaponType, int)>();

        public static readonly EventBusEvent<(Entity, WeaponType, float)> COMBAT_TIME_WEAPON_MASTERY_RECEIVED =
            new EventBusEvent<(Entity, WeaponType, float)>();

        /// <summary>
        /// NonCombatMasteryHelper broadcasts this with each staff member's rounded share of points.
        /// </summary>
        public static readonly EventBusEvent<(Entity, NonCombatMasteryType, float)> NONCOMBAT_MASTERY_POINTS_RECEIVED =
            new EventBusEvent<(Entity, NonCombatMasteryType, float)>();

        /// <summary>
        /// Carries points for several weapon types at once in the dictionary of its arguments.
        /// </summary>
        public static readonly EventBusEvent<WeaponMasteryPointsReceivedEventArgs> WEAPON_MASTERY_POINTS_APPLIED =
            new EventBusEvent<WeaponMasteryPointsReceivedEventArgs>();
    }
}
