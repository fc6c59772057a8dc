/*
 * Four gathering achievement kinds, numbered 0 to 3 in declaration order.
 */
namespace Oblelin.Game.Achievements;

public enum GatherAchievementType
{
    ExtractMinerals,
    GatherOrganicMaterials,
    CatchFish,
    CollectCredits
}
