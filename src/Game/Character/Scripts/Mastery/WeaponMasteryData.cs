/*
 * Weapon mastery entry whose multiplier grows linearly with level: level 3 with FactorX 0.1 gives
 * 0.3.
 */
using System;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Game.Character.Scripts.Mastery
{
    [Serializable]
    public class WeaponMasteryData : BaseMasteryData<WeaponType>
    {
        public override float GetMultiplier()
        {
            return GetLevel() * FactorX;
        }
    }
}
