/*
 * Holds the event that AppHelper.Quit dispatches before closing the application.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.App
{
    public static class AppEvents
    {
        public static EventBusEvent BEFORE_APP_QUIT { get; } = new EventBusEvent();
    }
}
