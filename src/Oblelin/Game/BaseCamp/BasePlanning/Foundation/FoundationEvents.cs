/*
 * Shared static event-bus channels for foundation building. They cover entering build mode with a
 * chosen config and leaving it, reporting a changed area as a Rect, and reporting removal outcomes
 * as integer RectInt areas.
 */
using Oblelin.Engine.Events;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation
{
    public static class FoundationEvents
    {
        public static EventBusEvent<FoundationConfig> START_BUILDING { get; } = new EventBusEvent<FoundationConfig>();
        public static EventBusEvent STOP_BUILDING { get; } = new EventBusEvent();
        public static EventBusEvent<Rect> FOUNDATION_MODIFIED { get; } = new EventBusEvent<Rect>();

        public static EventBusEvent<RectInt> ON_FAILED_REMOVE_ENTRYTILE { get; } = new EventBusEvent<RectInt>();
        public static EventBusEvent<RectInt> ON_REMOVED { get; } = new EventBusEvent<RectInt>();
    }
}
