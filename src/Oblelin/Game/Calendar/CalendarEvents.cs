/*
 * Holds the event bus key raised when the calendar date changes.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.Calendar
{
    public static class CalendarEvents
    {
        public static EventBusEvent DATE_CHANGED { get; } = new EventBusEvent();
    }
}
