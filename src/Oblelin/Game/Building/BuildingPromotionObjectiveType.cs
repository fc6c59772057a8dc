/*
 * Two objective kinds: restoring buildings, or having a given building amount.
 */
namespace Oblelin.Game.Building;

public enum BuildingPromotionObjectiveType
{
    RestoreBuildings,
    HaveBuildingAmount,
}
