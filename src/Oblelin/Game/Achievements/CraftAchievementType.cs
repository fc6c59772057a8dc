/*
 * Seven crafting achievement kinds, numbered 0 to 6 in declaration order.
 */
namespace Oblelin.Game.Achievements;

public enum CraftAchievementType
{
    CraftItem,
    SalvageScraps,
    RecycleItem,
    GenerateEnergy,
    CookDish,
    CompleteResearch,
    ConstructBuilding
}
