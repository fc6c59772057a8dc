/*
 * Two achievement states; Active is zero, so a default-initialized status reads as Active.
 */
namespace Oblelin.Game.Achievements;

public enum AchievementStatus
{
    Active,
    Completed
}
