/*
 * Switches between the scene's weather presets in response to CHANGE_WEATHER. At Start it maps
 * each included child SceneWeatherLogic, active or not, by its time and weather key. On each event
 * it disables the current preset and enables the matching one, falling back to the default weather
 * for the same time of day. SetWeatherPreset picks a preset directly and ignores the next event.
 */
using Oblelin.Engine.Events;
using System.Collections.Generic;
using UnityEngine;


namespace Oblelin.Game
{
    [DefaultExecutionOrder(10000)] //After logic objects had been disabled
    public class SceneWeatherCotrollerLogic: MonoBehaviour
    {
        [SerializeField]
        private SceneWeatherLogic[] m_weatherLogics;
        [SerializeField]
        private SceneWeatherLogic m_current;

        private Dictionary<long, SceneWeatherLogic> m_map;

        private bool m_skipNextWeatherChange; //Only for cutscenes

        private void Start()
        {
            // Overwrites the serialized array with every child preset; two included presets with
            // the same key make Dictionary.Add throw here.
            m_weatherLogics = GetComponentsInChildren<SceneWeatherLogic>(true);

            m_map = new Dictionary<long, SceneWeatherLogic>(m_weatherLogics.Length);
            foreach (var weatherLogic in m_weatherLogics)
            {
                if (weatherLogic.Include)
                {
                    m_map.Add(weatherLogic.GetKey(), weatherLogic);
                }
            }

            EventBus.AddListener<SceneWeatherData>(SceneWeatherEvents.CHANGE_WEATHER, OnChangeWeather);
        }

        private void OnDestroy()
        {
            EventBus.RemoveListener<SceneWeatherData>(SceneWeatherEvents.CHANGE_WEATHER, OnChangeWeather);
        }

        private void OnChangeWeather(SceneWeatherData data)
        {
            // Only one event is ignored: whichever arrives next after SetWeatherPreset.
            if (m_skipNextWeatherChange)
            {
                m_skipNextWeatherChange = false;
                return;
            }

            long key = data.ToKey();

            if (!m_map.TryGetValue(key, out var sceneWeatherLogic))
            {
                key = SceneWeatherData.GetKey(data.TimeOfDay, WeatherType.DEFAULT); //Fallback to default weather
                if (!m_map.TryGetValue(key, out sceneWeatherLogic))
                {
                    Debug.LogError($"[SCENE_WEATHER] Failed to enable weather preset {data}");
                    return;
                }
            }

            // m_current has to be assigned in the inspector, because it is disabled here before
            // any runtime assignment.
            m_current.SetEnabled(false);
            sceneWeatherLogic.SetEnabled(true);
            m_current = sceneWeatherLogic;
        }

        public void SetWeatherPreset(SceneWeatherLogic sceneWeatherLogic)
        {
            m_skipNextWeatherChange = true; //Skip event dispatched from ECS

            m_current.SetEnabled(false);
            sceneWeatherLogic.SetEnabled(true);
            m_current = sceneWeatherLogic;
        }
    }
}
