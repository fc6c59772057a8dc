/*
 * Event carrying whether any derelict building repair is running.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.BaseCamp
{
    public static class DerelictBuildingEvents
    {
        public static EventBusEvent<bool> RepairStateChanged { get; } = new();
    }
}
