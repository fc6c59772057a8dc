/*
 * Two init sources; Default is zero, so an unset field reads as Default.
 */
namespace Oblelin.Game.Building;

public enum BuildingInitSource
{
    Default,
    Derelict
}
