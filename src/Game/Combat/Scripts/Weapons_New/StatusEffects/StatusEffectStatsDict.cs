/*
 * Maps status effect types to the stat keys that scale their duration, with one table for the
 * receiving side and one for the source side.
 */
using System.Collections.Generic;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    /// <summary>
    /// StatusEffect에 적용되는 스탯 값을 저장하는 정적 구조체
    /// </summary>
    public static class StatusEffectStatsDict
    {
        /// <summary>
        /// Receiver-side stat for each effect type; MORALE appears only here. The indexer throws
        /// KeyNotFoundException for unlisted types, so lookups of other types need TryGetValue.
        /// </summary>
        public static readonly IReadOnlyDictionary<StatusEffectType, StatKey>
            ReceiverDurationMultiplierBonusStatsDict
                = new Dictionary<StatusEffectType, StatKey>
                {
                    {StatusEffectType.MORALE, StatKey.MoraleDurationMultiplierBonus},
                    {StatusEffectType.SLOW, StatKey.SelfSlowDurationMultiplierBonus},
                    {StatusEffectType.VULNERABLE, StatKey.SelfVulnerableDurationMultiplierBonus},
                    {StatusEffectType.DAZE, StatKey.SelfDazeDurationMultiplierBonus},
                    {StatusEffectType.LOCK_ON, StatKey.SelfLockOnDurationMultiplierBonus},
                    {StatusEffectType.STUN, StatKey.SelfStunDurationMultiplier}
                };
        
        /// <summary>
        /// Source-side stat for five types: SLOW, VULNERABLE, DAZE, LOCK_ON and STUN. A MORALE
        /// lookup here finds nothing.
        /// </summary>
        public static readonly IReadOnlyDictionary<StatusEffectType, StatKey>
            SourceDurationMultiplierBonusStatsDict
                = new Dictionary<StatusEffectType, StatKey>
                {
                    {StatusEffectType.SLOW, StatKey.TargetSlowDurationMultiplierBonus},
                    {StatusEffectType.VULNERABLE, StatKey.TargetVulnerableDurationMultiplierBonus},
                    {StatusEffectType.DAZE, StatKey.TargetDazeDurationMultiplierBonus},
                    {StatusEffectType.LOCK_ON, StatKey.TargetLockOnDurationMultiplierBonus},
                    {StatusEffectType.STUN, StatKey.TargetStunDurationMultiplierBonus}
                };
    }
}
