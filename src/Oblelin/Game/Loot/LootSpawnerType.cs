/*
 * Loot spawner kinds, numbered from 1, so a value of 0 matches none of them.
 */
namespace Oblelin.Game.Loot
{
    public enum LootSpawnerType
    {
        CREATURE = 1,
        CHEST = 2,
        SPARKLE = 3,
    }
}
