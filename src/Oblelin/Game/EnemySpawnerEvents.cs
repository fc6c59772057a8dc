/*
 * Holds the bus event that EnemySpawnerLogic raises with each newly spawned AI character.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;

namespace Oblelin.Game
{
    public static class EnemySpawnerEvents
    {
        public static EventBusEvent<AICharacterLogic> EnemySpawned { get; } = new EventBusEvent<AICharacterLogic>();
    }
}
