/*
 * Holds the weather settings and rolled values for a weather state. WeatherConfig is a
 * designer-made asset that keeps min/max ranges for daylight, wind speed and duration, plus icon,
 * localized name, VFX flags and Wwise start/stop events. Its random getters draw within those
 * ranges, with both ends included. WeatherComponent only points at a config by ConfigId.
 * WeatherData holds one drawn set of daylight, wind and duration; its fields are set only by its
 * constructor.
 */
using Unity.Entities;
using Oblelin.Engine.Database;
using Oblelin.Game.Utility;
using System;
using UnityEngine;

namespace Oblelin.Game.Weather
{
    [Obsolete]
    public class WeatherComponent : IComponentData, ICloneable
    {
        public ConfigId WeatherId;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }


    [Obsolete]
    [CreateAssetMenu(fileName = "Weather", menuName = "Oblelin/Weather")]
    public class WeatherConfig : DatabaseObject
    {
        [SerializeField]
        private bool m_isExtremeWeather;
        [SerializeField]
        private uint m_minDaylight;
        [SerializeField]
        private uint m_maxDaylight;
        [SerializeField]
        private uint m_minWindSpeed;
        [SerializeField]
        private uint m_maxWindSpeed;
        [SerializeField]
        private uint m_minDuration;
        [SerializeField]
        private uint m_maxDuration;

        // UI
        [SerializeField]
        private Sprite m_weatherIcon;
        [SerializeField]
        private I2.Loc.LocalizedString m_weatherName;

        // VFX
        [SerializeField]
        private bool m_enableRainVFX;
        [SerializeField]
        private bool m_enableSandstormVFX;

        // Sound
        [SerializeField]
        private AK.Wwise.Event m_ambientSoundPlayEvent;
        [SerializeField]
        private AK.Wwise.Event m_ambientSoundStopEvent;

        /// <summary>
        /// Fails with duration 0 when maxSpace is below the minimum. The comparison mixes int and
        /// uint, so both widen to long, and a negative maxSpace fails rather than wrapping.
        /// Otherwise maxSpace is an exclusive upper bound that can cut the range short. For
        /// example, with min 2, max 5 and maxSpace 4, Range(2, 4) yields 2 or 3. With maxSpace 10,
        /// Range(2, 6) yields 2 to 5.
        /// </summary>
        public bool TryGetRandomDuration(int maxSpace, out int duration)
        {
            if (maxSpace < m_minDuration)
            {
                duration = 0;
                return false;
            }
            // The int casts assume the uint settings fit in int; larger values turn negative.
            duration = UnityEngine.Random.Range((int)m_minDuration, Mathf.Min(maxSpace, (int)m_maxDuration + 1));
            return true;
        }

        public Sprite Icon => m_weatherIcon;
        public I2.Loc.LocalizedString WeatherName => m_weatherName;
        public bool IsExtremeWeather => m_isExtremeWeather;

        /// <summary>
        /// The +1 makes the configured maximum reachable, because int Random.Range excludes its
        /// upper bound. Min 10 and max 20 gives 10 to 20.
        /// </summary>
        public int GetRandomDaylight()
        {
            return UnityEngine.Random.Range((int)m_minDaylight, (int)m_maxDaylight + 1);
        }
        public int GetRandomWindSpeed()
        {
            return UnityEngine.Random.Range((int)m_minWindSpeed, (int)m_maxWindSpeed + 1);
        }

        public bool EnableRainVFX => m_enableRainVFX;

        public bool EnableSandstormVFX => m_enableSandstormVFX;

        // Sound
        public AK.Wwise.Event AmbientSoundPlayEvent => m_ambientSoundPlayEvent;
        public AK.Wwise.Event AmbientSoundStopEvent => m_ambientSoundStopEvent;
    }


    public class WeatherData
    {
        private int m_dayLight;
        private int m_windSpeed;
        private int m_duration;        

        public int DayLight => m_dayLight;
        public int WindSpeed => m_windSpeed;
        public int Duration => m_duration;

        public WeatherData(int dayLight, int windSpeed, int duration)
        {
            m_dayLight = dayLight;
            m_windSpeed = windSpeed;
            m_duration = duration;
        }
    }
}
