/*
 * Holds the event bus key raised when a dilemma mission finishes.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.UI
{
    public class DilemmaMissionEvents
    {
        public static readonly EventBusEvent DILEMMA_MISSION_COMPLETED = new EventBusEvent();
    }
}
