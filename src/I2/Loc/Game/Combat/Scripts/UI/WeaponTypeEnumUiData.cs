/*
 * Enum UI data entry whose value is a WeaponType.
 */
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace I2.Loc.Game.Combat.Scripts.UI
{
    using Scripts.UI;

    public class WeaponTypeEnumUiData : EnumUiData<WeaponType> { }
}
