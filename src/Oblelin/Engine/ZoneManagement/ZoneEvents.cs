/*
 * Declares static event-bus events for stages of zone loading and unloading, each carrying the
 * zone.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Engine.ZoneManagement
{
    public class ZoneEvents
    {
        /// <summary>
        /// ZoneManager.LoadZone dispatches this when it is called, before queuing, so it fires even
        /// when the queued load is later skipped.
        /// </summary>
        public static readonly EventBusEvent<(Zone zone, ZoneLoadingParameters parameters)> ON_BEFORE_ZONE_LOAD = 
            new EventBusEvent<(Zone zone, ZoneLoadingParameters parameters)>();
        public static readonly EventBusEvent<Zone> ON_BEFORE_ZONE_UNLOAD = new EventBusEvent<Zone>();
        
        /// <summary>
        /// Dispatched after every system's OnUnload and before CurrentZone is cleared.
        /// </summary>
        public static readonly EventBusEvent<Zone> ON_AFTER_ZONE_UNLOAD = new EventBusEvent<Zone>();
        
        public static readonly EventBusEvent<Zone> ON_BEFORE_SPAWN_ENTITIES = new EventBusEvent<Zone>();
        public static readonly EventBusEvent<Zone> ON_ZONE_DATA_SYSTEM = new EventBusEvent<Zone>();
        public static readonly EventBusEvent<Zone> WAITING_PLAYER_SYSTEM = new EventBusEvent<Zone>();
        public static readonly EventBusEvent<Zone> ON_AFTER_ZONE_LOAD = new EventBusEvent<Zone>();
        
        public static readonly EventBusEvent<Zone> CUSTOM_ZONE_CHECK_POINT = new EventBusEvent<Zone>();
    }
}
