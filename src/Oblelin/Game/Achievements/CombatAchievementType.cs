/*
 * Thirteen combat achievement kinds, numbered 0 to 12; inserting a member anywhere but the end
 * shifts the number of every later one.
 */
namespace Oblelin.Game.Achievements;

public enum CombatAchievementType
{
	CompleteStoryMission,
	CompleteNonStoryMission,
	CompleteDilemmaMission,
	CompleteCollectionMission,
	CompleteCrewExpedition,
	Redeploy,
	MissionTime,
	NoDamageReceived,
	NoActionsUsed,
	MudHud,
	LootBoxesOpened,
	LootObjectsCollected,
	SecretSparklesCollected,
}
