/*
 * Owns the saved weather of the scene and applies it each time a zone reaches its data stage. On a
 * zone load it keeps the current weather, takes a weather queued for the next zone, or at the base
 * camp rolls a new one from a shuffled pool of times of day and weighted weather types. Applying
 * weather saves it, broadcasts CHANGE_WEATHER to scene presets and pushes wind and solar
 * multipliers to WeatherSystem. After a save loads, the next zone load can be told to keep the
 * saved weather.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Energy;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.Weather;
using System;
using System.Collections.Generic;
using Unity.Properties;
using UnityEngine;
using UnityEngine.Rendering;


namespace Oblelin.Game
{
    public class SceneWeatherController : IDisposable
    {
        public SceneWeatherData Data => m_persistentData.Data.WeatherData;

        /// <summary>
        /// All weather reads and writes go through its Data object, so they are stored with the
        /// save.
        /// </summary>
        private PersistentData<SceneWeatherPersistentData> m_persistentData;

        /// <summary>
        /// Set after a save loads and consumed by the next OnZoneLoad, which then reuses the stored
        /// weather instead of taking the queued one or rolling a new one.
        /// </summary>
        private bool m_skipNextWeatherChange;

        public SceneWeatherController()
        {
            EventBus.AddListener<Zone>(Oblelin.Engine.ZoneManagement.ZoneEvents.ON_ZONE_DATA_SYSTEM, OnZoneLoad);

            m_persistentData = new PersistentData<SceneWeatherPersistentData>();
            m_persistentData.Setup();
            m_persistentData.SetAfterLoadHandler(OnLoad);
        }

        private void OnLoad(SceneWeatherPersistentData data)
        {
            // Forced so that no energy change event is dispatched while a save is restored.
            SetWeatherData(data.WeatherData, true);
            // If the save is not marked as before the next day, the next zone load keeps the
            // loaded weather instead of advancing it.
            m_skipNextWeatherChange = !SaveManager.Instance.CurrentSavefile.Meta.IsBeforeNextDay;
        }

        public void Dispose()
        {
            m_persistentData.Clear();

            EventBus.RemoveListener<Zone>(Oblelin.Engine.ZoneManagement.ZoneEvents.ON_ZONE_DATA_SYSTEM, OnZoneLoad);
        }

        private void SetWeatherData(SceneWeatherData sceneWeatherData, bool force)
        {
            SceneWeatherPersistentData data = m_persistentData.Data;

            // Stored before the dispatch, so listeners that read Data already see the new weather.
            data.WeatherData = sceneWeatherData;
            EventBus.Dispatch(SceneWeatherEvents.CHANGE_WEATHER, sceneWeatherData);

            SceneWeatherConfig sceneWeatherConfig = data.WeatherData.Config;
            WeatherSystem weatherSystem = ECS.GetExistingSystem<WeatherSystem>();

            ConfigId zoneId = ECS.GetExistingSystem<CurrentZoneSystemGroup>().ZoneId;
            // Energy multipliers are applied only while a zone is current; with an empty zone id
            // only the event above goes out.
            if (zoneId != ConfigId.Empty)
            {
                weatherSystem.SetWindEnergyProduction(sceneWeatherConfig.WindPowerMultiplier);
                weatherSystem.SetSolarEnergyProduction(sceneWeatherConfig.SolarPowerMultiplier);

                if (!force)
                {
                    EventBus.Dispatch(EnergyEvents.ON_ENERGY_CHANGED, zoneId);
                }
            }
        }

        public void SetWeather(TimeOfDay timeOfDay, WeatherType weatherType, WeatherApplyType applyType, bool force = false)
        {
            switch (applyType)
            {
                case WeatherApplyType.IMMEDIATE:
                    SceneWeatherData sceneWeatherData = new SceneWeatherData()
                    {
                        TimeOfDay = timeOfDay,
                        WeatherType = weatherType
                    };

                    SetWeatherData(sceneWeatherData, force);

                    break;
                case WeatherApplyType.ON_NEXT_ZONE_LOAD:
                    // Queued weather waits for OnZoneLoad, where it overrides the base camp roll
                    // and is cleared after one use.
                    m_persistentData.Data.NextZoneWeather = new SceneWeatherData()
                    {
                        TimeOfDay = timeOfDay,
                        WeatherType = weatherType
                    };
                    m_persistentData.Data.HasNextZoneWeather = true;
                    break;
                default:
                    Debug.LogError($"Unexpected {nameof(WeatherApplyType)} value {applyType}");
                    break;
            }
        }

        private void OnZoneLoad(Zone zone)
        {
            SceneWeatherPersistentData persistentData = m_persistentData.Data;

            // The current weather is the default, so a zone other than the base camp with nothing
            // queued keeps it unchanged.
            SceneWeatherData sceneWeatherData = persistentData.WeatherData;
            if (!m_skipNextWeatherChange)
            {
                if (persistentData.HasNextZoneWeather)
                {
                    sceneWeatherData = persistentData.NextZoneWeather;
                    persistentData.NextZoneWeather = default;
                    persistentData.HasNextZoneWeather = false;

                    persistentData.TimeOfDayPool.Clear(); //Time of day is important cutscene setting. Required to recalculate weather for next day
                }
                else if (zone.Id == SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone)
                {
                    sceneWeatherData = GetNextWeather();
                }
            }

            // The skip applies to one zone load only.
            m_skipNextWeatherChange = false;

            SetWeatherData(sceneWeatherData, false);
        }

        private static void RandomSortTimeOfDay(List<TimeOfDay> list, TimeOfDay notLast)
        {
            list.Shuffle();

            // GetNextWeather takes from the end, so the last slot must differ from notLast to
            // avoid a repeat across a refill. Example: shuffled [A, B, C] with notLast C gives
            // swap 0 or 1; swap 0 yields [C, B, A].
            int last = list.Count - 1;
            if (list[last] == notLast)
            {
                int swap = UnityEngine.Random.Range(0, list.Count - 1);
                list[last] = list[swap];
                list[swap] = notLast;
            }
        }

        private static WeatherType GetRandomWeather(List<WeatherType> weathers, List<int> weights)
        {
            // Weighted pick: sums the weights, rolls in [0, total) and returns the first entry
            // whose running sum exceeds the roll. Example: weights 3, 1, 2 give total 6; roll 3
            // fails at sum 3 and passes at 4, returning the second weather. If every weight is
            // zero no sum can exceed the roll, so it logs and returns DEFAULT.
            int fullWeight = 0;
            for (int i = 0; i < weights.Count; i++)
            {
                fullWeight += weights[i];
            }
            int fullWeightRand = UnityEngine.Random.Range(0, fullWeight);

            int result = 0;
            for (int i = 0; i < weights.Count; i++)
            {
                result += weights[i];

                if (fullWeightRand < result)
                {
                    return weathers[i];
                }
            }

            Debug.LogError($"Could not pick any weather");
            return WeatherType.DEFAULT;
        }

        private SceneWeatherData GetNextWeather()
        {
            SceneWeatherPersistentData persistentData = m_persistentData.Data;

            List<TimeOfDay> timeOfDaysPool = persistentData.TimeOfDayPool;
            // An empty pool is refilled with every enabled time of day in random order, so each
            // one is used once per cycle; the pool is saved, so a cycle carries across sessions.
            if (timeOfDaysPool.Count == 0)
            {
                SingletonScriptableObject<SceneWeatherSystemConfig>.Instance.GetEnabledTimeOfDays(timeOfDaysPool);

                RandomSortTimeOfDay(timeOfDaysPool, persistentData.WeatherData.TimeOfDay);
            }


            int lastIndex = timeOfDaysPool.Count - 1;
            TimeOfDay resultTimeOfDay = timeOfDaysPool[lastIndex];
            timeOfDaysPool.RemoveAt(lastIndex);

            // The config fills weathers[i] and weights[i] as pairs, and they must stay aligned for
            // the weighted pick.
            using (ListPool<WeatherType>.Get(out List<WeatherType> weathers))
            using (ListPool<int>.Get(out List<int> weights))
            {
                SingletonScriptableObject<SceneWeatherSystemConfig>.Instance.GetEnabledWeathers(resultTimeOfDay, weathers, weights);

                WeatherType resultWeatherType = GetRandomWeather(weathers, weights);

                return new SceneWeatherData()
                {
                    TimeOfDay = resultTimeOfDay,
                    WeatherType = resultWeatherType,
                };
            }
        }

        [Serializable]
        [GeneratePropertyBag]
        internal class SceneWeatherPersistentData
        {
            [SerializeField]
            private List<TimeOfDay> m_timeOfDayPool = new List<TimeOfDay>();

            [SerializeField]
            private SceneWeatherData m_weatherData = SceneWeatherData.Empty;

            [SerializeField]
            private SceneWeatherData m_nextZoneWeather;
            [SerializeField]
            private bool m_hasNextZoneWeather;

            public List<TimeOfDay> TimeOfDayPool => m_timeOfDayPool;
            public SceneWeatherData NextZoneWeather
            {
                get => m_nextZoneWeather;
                set => m_nextZoneWeather = value;
            }

            public bool HasNextZoneWeather
            {
                get => m_hasNextZoneWeather;
                set => m_hasNextZoneWeather = value;
            }

            public SceneWeatherData WeatherData
            {
                get => m_weatherData;
                set => m_weatherData = value;
            }
        }
    }
}
