/*
 * Declares events for spawned zone objects and the player; PlayerSpawnSystem dispatches
 * PLAYER_CREATED after WarpControllerComponent leaves the player entity.
 */
using Oblelin.Engine.Events;
using Unity.Entities;

namespace Oblelin.Engine.ZoneManagement
{
    public static class ZoneObjectsSpawnSystemEvents
    {
        public static EventBusEvent<(ZoneObject zoneObject, Entity entity)> ENTITY_CREATED { get; } = new EventBusEvent<(ZoneObject zoneObject, Entity entity)>();

        public static EventBusEvent PLAYER_CREATED = new EventBusEvent();
    }
}
