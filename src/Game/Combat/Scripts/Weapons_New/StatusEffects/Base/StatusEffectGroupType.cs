/*
 * Serializable split of status effects into BUFF and DEBUFF.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    [Serializable]
    public enum StatusEffectGroupType
    {
        BUFF,
        DEBUFF
    }
}
