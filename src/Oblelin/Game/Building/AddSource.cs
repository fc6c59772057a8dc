/*
 * Source of an addition; NONE is zero and the default, RELOCATE_BUILDING is one.
 */
namespace Oblelin.Game.Building;

public enum AddSource
{
    NONE,
    RELOCATE_BUILDING
}
