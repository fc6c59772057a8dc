namespace Oblelin.Game.Building.Interactions;

/// <summary>
/// None means the objective has no alternative quest marker.
/// </summary>
public enum QuestMarkerAlternativeTargetType
{
    None,
    Default,
    BuildingConsole,
}
