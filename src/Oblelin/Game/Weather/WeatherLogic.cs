/*
 * Shows weather for the current calendar day. It toggles the rain and sandstorm effect objects and
 * posts the ambient sound events taken from the day's WeatherConfig. Weather is applied as soon as
 * the component is enabled and again on every DATE_CHANGED event. Disabling stops the current
 * sound and unsubscribes.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Calendar;
using UnityEngine;

namespace Oblelin.Game.Weather
{
    [System.Obsolete]
    public class WeatherLogic : MonoSingleton<WeatherLogic>
    {
        [SerializeField]
        private GameObject m_rainVFX;
        [SerializeField]
        private GameObject m_sandstormVFX;
        private WeatherConfig m_currentWeather;

        private void OnEnable()
        {
            // Applying the weather right away means the scene matches the current day before the
            // first date change arrives.
            UpdateWeather();
            EventBus.AddListener(Oblelin.Game.Calendar.CalendarEvents.DATE_CHANGED, UpdateWeather);
        }

        private void OnDisable()
        {
            if(m_currentWeather != null)
            {
                StopSound(m_currentWeather);
            }
            EventBus.RemoveListener(CalendarEvents.DATE_CHANGED, UpdateWeather);
        }

        private void UpdateWeather()
        {
            var currentDayData = ECS.GetExistingSystem<CalendarSystem>().Calendar.CurrentDay;
            var newWeatherConfig = currentDayData.Weather; 

            SetVFX(newWeatherConfig);
            // The previous sound is stopped before the new one starts. Two days with the same
            // weather still stop and restart its sound.
            if(m_currentWeather != null)
            {
                StopSound(m_currentWeather);
            }
            m_currentWeather = newWeatherConfig;
            PlaySound(m_currentWeather);
        }

        private void SetVFX(WeatherConfig weatherConfig)
        {
            // An unassigned effect object is skipped, so either effect field may be left empty.
            m_rainVFX?.SetActive(weatherConfig.EnableRainVFX);
            m_sandstormVFX?.SetActive(weatherConfig.EnableSandstormVFX);
        }

        private void PlaySound(WeatherConfig weatherConfig)
        {
            if(weatherConfig.AmbientSoundPlayEvent.IsValid() == false)
            {
                return;
            }
            
            weatherConfig.AmbientSoundPlayEvent.Post(gameObject);
        }
        
        private void StopSound(WeatherConfig weatherConfig)
        {
            // A stop is posted only when the play event is valid, so a weather that never started
            // a sound is never sent a stop.
            if(weatherConfig.AmbientSoundPlayEvent.IsValid() == false)
            {
                return;
            }
            
            weatherConfig.AmbientSoundStopEvent.Post(gameObject);
        }
    }
}
