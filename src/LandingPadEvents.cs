/*
 * Event-bus events, each carrying a ship entity, for ship acceptance and for departure.
 */
using Oblelin.Engine.Events;
using Unity.Entities;

public class LandingPadEvents
{
	public static readonly EventBusEvent<Entity> ON_SHIP_ACCEPT = new();
	public static readonly EventBusEvent<Entity> ON_SHIP_LEAVE = new();
}
