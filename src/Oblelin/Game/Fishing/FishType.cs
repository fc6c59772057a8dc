/*
 * Catchable fish species, with explicit values 0 to 3.
 */
namespace Oblelin.Game.Fishing
{
    public enum FishType
    {
        Sourfish = 0,
        Tidesole = 1,
        Stripeskate = 2,
        Seaskimmer = 3
    }
}
