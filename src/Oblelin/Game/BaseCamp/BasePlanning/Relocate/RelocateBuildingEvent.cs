/*
 * Declares the event-bus events for the building relocation flow as static get-only properties,
 * each created once for the class, so every publisher and listener shares one instance. Two carry
 * no payload, five carry an Entity, and UPDATE_NAV_MESH carries an Entity paired with a RectInt.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Sirenix.OdinInspector;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Relocate
{
        
    public static class RelocateBuildingEvent
    {
        public static EventBusEvent RELOCATE_STATE_ENTER { get; } = new EventBusEvent();
        public static EventBusEvent RELOCATE_STATE_LEAVE { get; } = new EventBusEvent();

        public static EventBusEvent<Entity> SELECT_BUILDING { get; } = new EventBusEvent<Entity>();
        public static EventBusEvent<Entity> PLACE_BUILDING { get; } = new EventBusEvent<Entity>();
        public static EventBusEvent<Entity> RELOCATE_BUILDING_DONE { get; } = new EventBusEvent<Entity>();
        /// <summary>
        /// The RectInt is in tile coordinates, matching the rectangles built by
        /// GridUtils.CalculateOccupiedTiles.
        /// </summary>
        public static EventBusEvent<(Entity,RectInt)> UPDATE_NAV_MESH { get; } = new EventBusEvent<(Entity,RectInt)>();
        public static EventBusEvent<Entity> RELOCATE_BUILDING_FINISHED { get; } = new EventBusEvent<Entity>();
        public static EventBusEvent<Entity> CLEAR_BUILDING_OUTLINE { get; } = new EventBusEvent<Entity>();
    }
}
