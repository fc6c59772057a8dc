/*
 * Holds one static event bus event whose payload is a UniqueId, for destructibles that have been
 * destroyed.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;

namespace Oblelin.Game.Fracturing
{
    public class DestructibleEvents
    {
        public static readonly EventBusEvent<UniqueId> DESTRUCTIBLE_DESTROYED = new();
    }
}
