/*
 * Flags for status effect kinds, one bit each from 1 << 0 to 1 << 15, plus a combined DEBUFF
 * value.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    [Serializable, Flags]
    public enum StatusEffectType
    {
        NONE = 0,
        LOCK_ON = 1 << 0,
        SLOW = 1 << 1,
        DAZE = 1 << 2,
        VULNERABLE = 1 << 3,
        MORALE = 1 << 4,
        CRIT_BONUS = 1 << 5,
        REGENERATION = 1 << 6,   
        
        KNOCKBACK = 1 << 7,
        STUN = 1 << 8,
        POISONED = 1 << 9,
        BURNING = 1 << 10,
        STABILITY = 1 << 11,
        SHIELD = 1 << 12,
        FEAR = 1 << 13,
        PULL = 1 << 14,
        CONFUSION = 1 << 15,
        
        /// <summary>
        /// DEBUFF is 1 + 2 + 4 + 8 + 256 + 8192 = 8463; POISONED, BURNING and CONFUSION fall
        /// outside it.
        /// </summary>
        DEBUFF = LOCK_ON | SLOW | DAZE | VULNERABLE | STUN | FEAR
    }
}
