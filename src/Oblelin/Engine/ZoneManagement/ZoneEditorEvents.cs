/*
 * Declares one event-bus event that asks for a zone to be loaded, carrying the zone and its
 * loading parameters.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Engine.ZoneManagement
{
    public class ZoneEditorEvents
    {
        public static readonly EventBusEvent<(Zone zone, ZoneLoadingParameters parameters)> REQUEST_LOAD = 
            new EventBusEvent<(Zone zone, ZoneLoadingParameters parameters)>();
    }
}
