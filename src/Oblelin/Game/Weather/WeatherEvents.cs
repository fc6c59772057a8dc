/*
 * Declares two shared event-bus channels, weather start and weather end, each carrying the
 * WeatherComponent concerned.
 */
using Oblelin.Engine.Events;

namespace Oblelin.Game.Weather
{
    public static class WeatherEvents
    {
        public static EventBusEvent<WeatherComponent> WEATHER_START { get; } = new EventBusEvent<WeatherComponent>();
        public static EventBusEvent<WeatherComponent> WEATHER_END { get; } = new EventBusEvent<WeatherComponent>();
    }
}
