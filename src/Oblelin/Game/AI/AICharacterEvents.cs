/*
 * Exposes one static, shared event-bus event whose payload is a bool.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.AI
{
	public static class AICharacterEvents
	{
		public static readonly EventBusEvent<bool> ON_CONFUSION = new EventBusEvent<bool>();
	}
}
