/*
 * Flags for kinds of character action, plus the combined STUN value.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    [Flags]
    public enum ActionType
    {
        NONE = 0,
        
        /// <summary>
        /// Bits start at 1 &lt;&lt; 1, so bit 0 has no action.
        /// </summary>
        MOVEMENT = 1 << 1,
        ROLL = 1 << 2,
        PRIMARY_ATTACK = 1 << 3,
        SECONDARY_ATTACK = 1 << 4,
        RELOAD_WEAPON = 1 << 5,
        SWITCH_WEAPON = 1 << 6,
        ACTIVE_SKILL = 1 << 7,
        PASSIVE_SKILL = 1 << 8,
        AIM = 1 << 9,
        KNOCKBACK = 1 << 10,
        
        /// <summary>
        /// STUN sets the nine bits from 1 &lt;&lt; 1 to 1 &lt;&lt; 9, giving 1022; KNOCKBACK (1024)
        /// is left out.
        /// </summary>
        STUN = MOVEMENT | ROLL | PRIMARY_ATTACK | SECONDARY_ATTACK | RELOAD_WEAPON | SWITCH_WEAPON | ACTIVE_SKILL | PASSIVE_SKILL | AIM
    }
}
