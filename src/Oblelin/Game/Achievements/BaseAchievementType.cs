/*
 * Five achievement kinds, numbered 0 to 4 in declaration order.
 */
namespace Oblelin.Game.Achievements;

public enum BaseAchievementType
{
    Respec,
    WeaponsSold,
    WeaponsBought,
    EmployeesHired,
    EmployeesHappy,
}
