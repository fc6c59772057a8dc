/*
 * Holds the event that carries each newly applied weather to the scene's listeners.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game
{
    public static class SceneWeatherEvents
    {
        public static EventBusEvent<SceneWeatherData> CHANGE_WEATHER { get; } = new EventBusEvent<SceneWeatherData>();
    }
}
