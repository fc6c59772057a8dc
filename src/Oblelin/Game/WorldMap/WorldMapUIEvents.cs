/*
 * Declares the event-bus channels for world map input and selection. Pointer enter, exit and click
 * are raised per POI, zone and continent, each carrying the object hovered or clicked. ZoneLogic
 * raises the zone ones with itself as payload. Further channels report biome or POI selection, an
 * opened POI info panel, view changes and zoom.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.UI.WorldMap;

namespace Oblelin.Game.WorldMap
{
    public static class WorldMapUIEvents
    {
        public static EventBusEvent<PointOfInterestData> POINTER_ENTER_POI { get; } = new EventBusEvent<PointOfInterestData>();
        public static EventBusEvent<PointOfInterestData> POINTER_EXIT_POI { get; } = new EventBusEvent<PointOfInterestData>();
        public static EventBusEvent<ZoneLogic> POINTER_ENTER_ZONE { get; } = new EventBusEvent<ZoneLogic>();
        public static EventBusEvent<ZoneLogic> POINTER_EXIT_ZONE { get; } = new EventBusEvent<ZoneLogic>();
        public static EventBusEvent<ZoneLogic> POINTER_CLICK_ZONE { get; } = new EventBusEvent<ZoneLogic>();
        public static EventBusEvent<ContinentLogic> POINTER_ENTER_CONTINENT { get; } = new EventBusEvent<ContinentLogic>();
        public static EventBusEvent<ContinentLogic> POINTER_EXIT_CONTINENT { get; } = new EventBusEvent<ContinentLogic>();
        public static EventBusEvent<ContinentLogic> POINTER_CLICK_CONTINENT { get; } = new EventBusEvent<ContinentLogic>();
        /// <summary>
        /// The payload pairs the selected zone with a biome as a named tuple, so listeners can read
        /// evt.Data and evt.Biome.
        /// </summary>
        public static EventBusEvent<(ZoneData Data, BiomeType Biome)> BIOME_SELECTED { get; } = new EventBusEvent<(ZoneData Data, BiomeType Biome)>();

        public static EventBusEvent<PointOfInterestData> POINTER_CLICK_POI { get; } = new EventBusEvent<PointOfInterestData>();
        public static EventBusEvent<PointOfInterestData> POI_SELECTED { get; } = new EventBusEvent<PointOfInterestData>();
        /// <summary>
        /// Internal, so only code in this assembly can raise it or listen to it.
        /// </summary>
        internal static EventBusEvent<WorldMapViewType> VIEW_CHANGED { get; } = new EventBusEvent<WorldMapViewType>();
        public static EventBusEvent<PointOfInterestData> POI_INFO_OPENED { get; } = new EventBusEvent<PointOfInterestData>();

        /// <summary>
        /// Carries the new zoom as a bare float.
        /// </summary>
        public static EventBusEvent<float> ZOOM_CHANGED { get; } = new EventBusEvent<float>();
    }
}
