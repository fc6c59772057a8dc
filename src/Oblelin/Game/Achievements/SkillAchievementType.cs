/*
 * Two skill achievement kinds; SkillUnlocked is zero and so the default.
 */
namespace Oblelin.Game.Achievements;

public enum SkillAchievementType
{
    SkillUnlocked,
    NumberOfActiveSkills
}
