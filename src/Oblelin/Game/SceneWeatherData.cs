/*
 * A value pair of time of day and weather type that identifies a weather preset, and its config,
 * through a packed long key.
 */
using Oblelin.Engine;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Oblelin.Game
{
    [Serializable]
    public struct SceneWeatherData
    {
        public static readonly SceneWeatherData Empty = new SceneWeatherData()
        {
            TimeOfDay = TimeOfDay.DAY,
            WeatherType = WeatherType.DEFAULT,
        };

        public TimeOfDay TimeOfDay;
        public WeatherType WeatherType;

        public SceneWeatherConfig Config => SceneWeatherConfig.Get(ToKey());

        public static long GetKey(TimeOfDay timeOfDay, WeatherType weatherType)
        {
            // The time of day fills the upper 32 bits and the weather type the lower bits; for
            // example, values 2 and 3 give 2 × 2^32 + 3 = 8589934595.
            return ((long)timeOfDay << 32) | ((int)weatherType);
        }

        public long ToKey() => GetKey(TimeOfDay, WeatherType);

        public override string ToString()
        {
            return $"{TimeOfDay} {WeatherType}";
        }
    }
}
