/*
 * Declares the world map event channels as static properties, each created once and shared by
 * dispatchers and listeners. The payloads carry a terraformed zone, a map access flag, a created
 * or destroyed point of interest, or a continent or zone paired with its lock state.
 */
using Oblelin.Engine.Events;
using UnityEngine;


namespace Oblelin.Game.WorldMap
{
    public static class WorldMapEvents
    {
		public static EventBusEvent<ZoneData> TERRAFORM { get; } = new EventBusEvent<ZoneData>();
		public static EventBusEvent<bool> MAP_ACCESS_CHANGED { get; } = new EventBusEvent<bool>();
		public static EventBusEvent<PointOfInterestData> POI_CREATED { get; } = new EventBusEvent<PointOfInterestData>();
		public static EventBusEvent<PointOfInterestData> POI_DESTROYED { get; } = new EventBusEvent<PointOfInterestData>();
		public static EventBusEvent<(ContinentData, bool)> CONTINENT_LOCK_STATE_CHANGED { get; } = new EventBusEvent<(ContinentData, bool)>();
		public static EventBusEvent<(ZoneData, bool)> ZONE_LOCK_STATE_CHANGED { get; } = new EventBusEvent<(ZoneData, bool)>();
	}

}
