/*
 * Enum UI data entry whose value is an EquipmentSlot.
 */
using Game.Combat.Scripts.Equipment.Base;

namespace I2.Loc.Game.Combat.Scripts.UI
{
    using Scripts.UI;

    public class GearTypeEnumUiData : EnumUiData<EquipmentSlot>
    {

    }
}
