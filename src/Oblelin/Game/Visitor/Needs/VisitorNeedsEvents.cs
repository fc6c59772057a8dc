/*
 * Declares two shared event-bus keys: one reports a need turning on or off for an entity, and one
 * sets the needs value directly.
 */
using Oblelin.Engine.Events;
using Unity.Entities;

namespace Oblelin.Game.Visitor.Needs
{
    public class VisitorNeedsEvents
    {
        public static readonly EventBusEvent<(Entity, NeedsEvent, bool)> NEED_STATE_CHANGED = new EventBusEvent<(Entity, NeedsEvent, bool)>();
        public static readonly EventBusEvent<NeedsEvent> SET_NEEDS_EVENT = new EventBusEvent<NeedsEvent>();
    }
}
