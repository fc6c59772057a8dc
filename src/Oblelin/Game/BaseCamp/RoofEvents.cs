/*
 * Dispatched with true when the roofless camera turns on, and false when it turns off.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.BaseCamp
{
    public static class RoofEvents
	{
		public static EventBusEvent<bool> PLAYER_IN_BUILDING { get; } = new();
	}
}
