/*
 * Terrain surface types with explicit values 0 to 4.
 */
namespace Oblelin.Game.Sound
{
    public enum TerrainTextureType
    {
        Dirt = 0,
        Grass = 1,
        Metal = 2,
        Tile = 3,
        Sand = 4,
    }
}
