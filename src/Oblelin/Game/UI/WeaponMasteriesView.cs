using System.Collections.Generic;
using Oblelin.Engine;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// Lists every weapon type except None, which does not get a mastery row.
    /// </summary>
    public class WeaponMasteriesView : MasteryCollectionView<WeaponMastery, WeaponType>
    {
        protected override IEnumerable<WeaponType> GetDataTypes()
        {
            foreach (var weaponType in EnumTraits<WeaponType>.Values)
            {
                // NONE is skipped so that no empty mastery row is created for it.
                if (weaponType == WeaponType.NONE)
                    continue;
                
                yield return weaponType;
            }
        }
    }
}
