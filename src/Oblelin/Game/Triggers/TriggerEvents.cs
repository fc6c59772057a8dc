/*
 * Declares the two event-bus events, carrying TriggerData, for entering and for exiting a trigger.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.Triggers
{
    public class TriggerEvents
    {
        public static readonly EventBusEvent<TriggerData> TRIGGER_ENTER = new EventBusEvent<TriggerData>();
        public static readonly EventBusEvent<TriggerData> TRIGGER_EXIT = new EventBusEvent<TriggerData>();
    }
}
