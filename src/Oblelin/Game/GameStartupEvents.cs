/*
 * Holds the event dispatched when GameStartup begins, before the splash screen appears.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game
{
    public static class GameStartupEvents
    {
        public static EventBusEvent GAME_STARTED { get; } = new EventBusEvent();
    }
}
