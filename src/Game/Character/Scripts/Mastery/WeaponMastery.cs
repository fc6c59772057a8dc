/*
 * Mastery container keyed by weapon type; Clone goes through the prototype constructor, so the
 * copy's entries are cloned rather than shared with its source.
 */
using System;
using Oblelin.Engine.GeneralECS.Common;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Game.Character.Scripts.Mastery
{
    [Serializable]
    public class WeaponMastery : BaseMastery<WeaponType, WeaponMasteryData>, ICloneable
    {
        public WeaponMastery()
        {
        }

        public WeaponMastery(WeaponMastery prototype) : base(prototype)
        {
        }

        public object Clone()
        {
            return new WeaponMastery(this);
        }
    }
}
