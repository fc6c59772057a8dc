/*
 * Five level achievement kinds, numbered 0 to 4 in declaration order.
 */
namespace Oblelin.Game.Achievements;

public enum LevelAchievementType
{
    PlayerLevel,
    CombatMasteryLevel,
    NonCombatMasteryLevel,
    EveryCombatMasteryLevel,
    EveryNonCombatMasteryLevel,
}
