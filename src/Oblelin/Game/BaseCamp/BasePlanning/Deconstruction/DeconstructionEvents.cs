/*
 * Declares the shared event-bus keys for deconstruction: start, stop and drag signals without
 * data, a parent check carrying an entity, a completion signal, and a cover notification carrying
 * an integer rectangle.
 */
using Oblelin.Engine.Events;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Deconstruction
{
    public class DeconstructionEvents
    {
        public static EventBusEvent START = new EventBusEvent();
        public static EventBusEvent STOP = new EventBusEvent();
        public static EventBusEvent START_DRAG = new EventBusEvent();
        public static EventBusEvent STOP_DRAG = new EventBusEvent();

        public static EventBusEvent<Entity> PARENT_ENTITY_CHECK = new EventBusEvent<Entity>();
        public static readonly EventBusEvent DECONSTRUCTION_DONE = new EventBusEvent();
        public static EventBusEvent<RectInt> DECONSTRUCTION_COVER = new EventBusEvent<RectInt>();
    }
}
