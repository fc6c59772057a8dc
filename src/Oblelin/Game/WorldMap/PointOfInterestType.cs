/*
 * Point-of-interest kinds, numbered 0 to 6.
 */
namespace Oblelin.Game.WorldMap
{
    public enum PointOfInterestType
    {
        BasePoint,
        Mission,
        Dungeon,
        Story,
        Outpost,
        ResourceCollect,
        Dilemma
    }
}
