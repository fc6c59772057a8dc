/*
 * Designer asset that lists, for each time of day, whether it is enabled and which weather types
 * it allows with what weights. Both arrays are indexed by enum value. The query methods append
 * matches to lists the caller supplies and do not clear them first.
 */
using Oblelin.Engine;
using Oblelin.Engine.Tooling;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game
{
    [CreateAssetMenu(menuName = "Oblelin/Configs/SceneWeatherSystemConfig")]
    public class SceneWeatherSystemConfig : SingletonScriptableObject<SceneWeatherSystemConfig>
    {
        [EnumArray(typeof(TimeOfDay))]
        [SerializeField]
        private TimeOfDayData[] m_timeOfDays;

        public void GetEnabledWeathers(TimeOfDay timeOfDay, List<WeatherType> outputWeather, List<int> outputWeight)
        {
            // Appends each enabled weather together with its weight at the same index, so both
            // outputs stay parallel.
            bool[] enabledWeather = m_timeOfDays[(int)timeOfDay].WeatherEnabled;
            int[] weight = m_timeOfDays[(int)timeOfDay].Weight;

            for (int i = 0; i < enabledWeather.Length; i++)
            {
                if (enabledWeather[i])
                {
                    outputWeather.Add((WeatherType)i);
                    outputWeight.Add(weight[i]);
                }
            }
        }

        public void GetEnabledTimeOfDays(List<TimeOfDay> output)
        {
            for (int i = 0; i < m_timeOfDays.Length; i++)
            {
                if (m_timeOfDays[i].Enabled)
                {
                    output.Add((TimeOfDay)i);
                }
            }
        }

        private void OnValidate()
        {
            //Initial
            if (m_timeOfDays == null)
            {
                // Sized to the TimeOfDay count when missing; existing entries are kept.
                m_timeOfDays = new TimeOfDayData[EnumTraits<TimeOfDay>.Count];
            }

            for (int i = 0; i < m_timeOfDays.Length; i++)
            {
                if (m_timeOfDays[i].WeatherEnabled == null)
                {
                    m_timeOfDays[i].WeatherEnabled = new bool[EnumTraits<WeatherType>.Count];
                }

                // Weather index 0 is forced on for every time of day, so each time of day offers
                // at least that weather.
                m_timeOfDays[i].WeatherEnabled[0] = true;

                if (m_timeOfDays[i].Weight == null)
                {
                    // New weight arrays start at 1 for every weather, an even split; existing
                    // weights are left as they are.
                    m_timeOfDays[i].Weight = new int[EnumTraits<WeatherType>.Count];
                    for (int j = 0; j < m_timeOfDays[i].Weight.Length; j++)
                    {
                        m_timeOfDays[i].Weight[j] = 1;
                    }
                }
            }
        }

        [System.Serializable]
        private struct TimeOfDayData
        {
            public bool Enabled;

            [EnumArray(typeof(WeatherType))]
            public bool[] WeatherEnabled;
            [EnumArray(typeof(WeatherType))]
            public int[] Weight;
        }
    }
}
