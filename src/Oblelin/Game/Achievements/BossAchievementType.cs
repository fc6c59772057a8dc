/*
 * Two boss achievement kinds; NeverDie is zero and so the default value.
 */
namespace Oblelin.Game.Achievements;

public enum BossAchievementType
{
	NeverDie,
	DontTakeDamage
}
