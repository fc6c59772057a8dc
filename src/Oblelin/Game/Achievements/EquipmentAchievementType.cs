/*
 * Five equipment achievement kinds, numbered 0 to 4 in declaration order.
 */
namespace Oblelin.Game.Achievements;

public enum EquipmentAchievementType
{
    EquipSecondaryWeapon,
    EquipHelmetAndArmor,
    EpicItemReceived,
    FullEpicGear,
    LegendaryItemReceived
}
