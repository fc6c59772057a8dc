/*
 * Enum UI data entry whose value is a DamageType.
 */
using Game.Combat.Scripts.Weapons_New.Damages.Base;

namespace I2.Loc.Game.Combat.Scripts.UI
{
    using Scripts.UI;

    public class DamageTypeEnumUiData : EnumUiData<DamageType> { }
}
