/*
 * Nine building groups, numbered 0 to 8 in declaration order.
 */
namespace Oblelin.Game.Building;

public enum BuildingGroupType
{
    Operation,
    Energy,
    Housing,
    Amenities,
    Commerce,
    Production,
    Decoration,
    Resource,
    Combat
}
