/*
 * Event carrying a worm's new state, dispatched in an animator's context.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.AI
{
    public static class WormEvents
    {
        public static readonly EventBusEvent<WormAnomalyLogic.WormState> WORM_STATE_CHANGED = new EventBusEvent<WormAnomalyLogic.WormState>();
    }
}
