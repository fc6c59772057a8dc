/*
 * These are shared event keys for the day cycle. BEFORE_NEXT_DAY, NEXT_DAY and AFTER_NEXT_DAY
 * bracket each advance, and PhaseSystem raises CHANGE_PHASE and AFTER_CHANGE_PHASE back to back.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.Phase
{
    public class PhaseEvents
    {
        public static readonly EventBusEvent BEFORE_NEXT_DAY = new EventBusEvent();
        public static readonly EventBusEvent NEXT_DAY = new EventBusEvent();
        public static readonly EventBusEvent CHANGE_PHASE = new EventBusEvent();
        public static readonly EventBusEvent AFTER_CHANGE_PHASE = new EventBusEvent();
        public static readonly EventBusEvent AFTER_NEXT_DAY = new EventBusEvent();
    }
}
