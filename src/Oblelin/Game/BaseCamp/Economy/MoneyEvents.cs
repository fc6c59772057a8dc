/*
 * Declares the event-bus event raised when money changes. It carries the previous and new amounts
 * as an immutable pair of unsigned values.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.BaseCamp.Economy
{
    public class MoneyEvents
    {
        // args: MoneyChangeEvent
        public static readonly EventBusEvent<MoneyChangeEvent> MONEY_CHANGED = new EventBusEvent<MoneyChangeEvent>();

        public readonly struct MoneyChangeEvent
        {
            public readonly ulong Prev;
            public readonly ulong Next;

            public MoneyChangeEvent(ulong prev, ulong next)
            {
                Prev = prev;
                Next = next;
            }
        }
    }

}
