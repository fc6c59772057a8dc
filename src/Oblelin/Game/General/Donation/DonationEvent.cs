/*
 * Declares a single shared event-bus event carrying an int payload.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.General.Donation
{
    public static class DonationEvent
    {
        public static readonly EventBusEvent<int> DONATED = new EventBusEvent<int>();
    }
}
