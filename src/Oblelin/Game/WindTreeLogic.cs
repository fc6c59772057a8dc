/*
 * Sets a wind intensity value on one material of a renderer each time the weather changes; it
 * listens only while enabled.
 */
using Oblelin.Engine.Events;
using UnityEngine;

namespace Oblelin.Game
{
    public class WindTreeLogic : MonoBehaviour
    {
        /// <summary>
        /// Shader property ID cached once for all instances.
        /// </summary>
        private static readonly int INTENSITY_PROPERTY_NAME = Shader.PropertyToID("Vector1_EC76BF5E");

        [SerializeField]
        private Renderer m_renderer;
        [SerializeField]
        private int m_materialIndex;
        [SerializeField]
        private float m_noWindIntensity = 0.5f;
        [SerializeField]
        private float m_windIntensity = 1f;

        private void OnEnable()
        {
            EventBus.AddListener<SceneWeatherData>(SceneWeatherEvents.CHANGE_WEATHER, OnChangeWeather);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<SceneWeatherData>(SceneWeatherEvents.CHANGE_WEATHER, OnChangeWeather);
        }

        private void OnChangeWeather(SceneWeatherData weatherData)
        {
            // Only WIND uses m_windIntensity; every other weather type uses m_noWindIntensity,
            // which is 0.5 by default.
            float intensity = weatherData.WeatherType == WeatherType.WIND ? m_windIntensity : m_noWindIntensity;
            // Renderer.materials gives this renderer its own material instances, so the change
            // does not touch the shared material.
            m_renderer.materials[m_materialIndex].SetFloat(
                INTENSITY_PROPERTY_NAME,
                intensity);
        }
    }
}
