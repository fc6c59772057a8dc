/*
 * Declares the shared event-bus events that carry a zone ConfigId.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;

namespace Oblelin.Game.Energy
{
    public class EnergyEvents
    {
        public static readonly EventBusEvent<ConfigId> ON_ENERGY_CHANGED = new EventBusEvent<ConfigId>();
        public static readonly EventBusEvent<ConfigId> ON_ENERGY_BANK_CHANGED = new EventBusEvent<ConfigId>();
    }
}
