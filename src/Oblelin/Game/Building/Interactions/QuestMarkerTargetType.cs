/*
 * Targets a quest marker can take: default, a resource, a building console.
 */
namespace Oblelin.Game.Building.Interactions;

public enum QuestMarkerTargetType
{
    Default,
    Resource,
    BuildingConsole,
}
