/*
 * World map biome kinds, numbered 0 to 7.
 */
namespace Oblelin.Game.WorldMap
{
    public enum BiomeType
    {
        Desert,
        Rocky,
        Lava,
        Jungle,
        JonSnow,
        Beach,
        Badlands,
        Dungeon
    }
}
