/*
 * Declares a shared event-bus key whose listeners receive an int payload.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;

namespace Oblelin.Game.Happiness
{
    public class HappinessEvents
    {
        public static readonly EventBusEvent<int> ON_MAX_HAPPY_EMPLOYEES_UPDATED = new();
    }
}
