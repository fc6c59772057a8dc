/*
 * Two quest achievement kinds; QuestAchievement is zero and so the default.
 */
namespace Oblelin.Game.Achievements;

public enum QuestAchievementType
{
	QuestAchievement,
	QuestObjectiveAchievement
}
