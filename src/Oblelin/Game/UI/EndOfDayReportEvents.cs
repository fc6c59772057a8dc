/*
 * Holds the shared event that EndOfDayLevelReportUI dispatches after the player level-up and that
 * the finalizers await.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;

namespace Oblelin.Game.UI
{
    public static class EndOfDayReportEvents
    {
        public static readonly EventBusEvent LEVELUP_ANIMATION_END = new EventBusEvent();
    }
}
