/*
 * Holds the event-bus event that carries new grass graphics settings when they are updated.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.Grass
{
	public static class GrassEvents
	{
		public static EventBusEvent<GrassGraphicsSettings> SETTINGS_UPDATED =
			new EventBusEvent<GrassGraphicsSettings>();
	}
}
