/*
 * Loot destination actions: set a destination or reset it.
 */
namespace Oblelin.Engine
{
    public enum LootDestinationActionType
    {
        SetLootDestination,
        ResetLootDestination
    }
}
