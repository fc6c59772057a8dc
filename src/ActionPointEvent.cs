/*
 * Declares the event bus channel raised when stamina changes. Its payload carries the previous and
 * current stamina and whether the change was an add, a cost or a reset.
 */
using Oblelin.Engine.Events;

public class ActionPointEvent
{
    [System.Serializable]
    public enum EventType
    {
        Add,
        Cost,
        Reset
    }

    public static readonly EventBusEvent<EventData> ON_CHANGED = new EventBusEvent<EventData>();

    public readonly struct EventData
    {
        /// <summary>
        /// Stamina values are unsigned, so they can never be negative.
        /// </summary>
        public readonly uint PrevStamina;
        public readonly uint CurrentStamina;
        public readonly EventType EventDataType;

        public EventData(uint prev, uint current, EventType eventType)
        {
            PrevStamina = prev;
            CurrentStamina = current;
            EventDataType = eventType;
        }
    }
}
