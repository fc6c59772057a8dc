/*
 * Drives music and ambience from zone and weather events. The first MusicManager to wake in a play
 * session posts the configured music start event, and later instances skip it because the flag is
 * static. While enabled, it posts each loaded or unloaded zone's music and ambience play or stop
 * events on its own GameObject and sets the zone's time-of-day music value.
 */
using UnityEngine;

namespace Oblelin.Engine
{
    public class MusicManager: MonoSingleton<MusicManager>
    {
        #region Static

        /// <summary>
        /// Runs at subsystem registration so the static flag starts false in each play session,
        /// including when Unity skips reloading the domain.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] 
        private static void Setup()
        {
            m_hasMusicStartEvent = false;
        }
        
        private static bool m_hasMusicStartEvent;
        
        #endregion
        
        #region Unity Methods

        protected override void OnAwake()
        {
            base.OnAwake();
            if (!m_hasMusicStartEvent)
            {
                MusicConfig.Instance.MusicStartEvent.Post(gameObject);
                m_hasMusicStartEvent = true;
            }
        }

        private void OnEnable()
        {
            // Each subscription is paired with a removal in OnDisable, so a disabled manager
            // ignores zone and weather changes.
            Events.EventBus.AddListener<ZoneManagement.Zone>(ZoneManagement.ZoneEvents.ON_AFTER_ZONE_UNLOAD, OnZoneUnloaded);
            Events.EventBus.AddListener<ZoneManagement.Zone>(ZoneManagement.ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
            Events.EventBus.AddListener<Game.SceneWeatherData>(Game.SceneWeatherEvents.CHANGE_WEATHER, OnChangeWeather);
        }

        private void OnDisable()
        {
            Events.EventBus.RemoveListener<ZoneManagement.Zone>(ZoneManagement.ZoneEvents.ON_AFTER_ZONE_UNLOAD, OnZoneUnloaded);
            Events.EventBus.RemoveListener<ZoneManagement.Zone>(ZoneManagement.ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
            Events.EventBus.RemoveListener<Game.SceneWeatherData>(Game.SceneWeatherEvents.CHANGE_WEATHER, OnChangeWeather);
        }

        #endregion

        #region Methods
        
        private void OnZoneLoaded(ZoneManagement.Zone zone)
        {
            if (zone.TryGetComponent<ZoneMusicComponent>(out var musicComponent))
            {
                musicComponent.PlayEvent?.Post(gameObject);
                musicComponent.AmbiencePlayEvent?.Post(gameObject);
            }

            // Applies the current time of day right after a load, since no weather change may fire
            // for the new zone.
            var weatherData = GameData.Instance.SceneWeather.Data;
            OnChangeWeather(weatherData);
        }

        private void OnZoneUnloaded(ZoneManagement.Zone zone)
        {
            if (zone == null)
            {
                return;
            }
            if (zone.TryGetComponent<ZoneMusicComponent>(out var musicComponent))
            {
                musicComponent.StopEvent.Post(gameObject);
                musicComponent.AmbienceStopEvent?.Post(gameObject);
            }
        }

        /// <summary>
        /// Performs the same stop steps as an unload, but is called directly rather than through
        /// the event bus; a null zone is ignored.
        /// </summary>
        public void OnLeaveMission(ZoneManagement.Zone zone)
        {
            if (zone != null && zone.TryGetComponent<ZoneMusicComponent>(out var musicComponent))
            {
                musicComponent.StopEvent.Post(gameObject);
                musicComponent.AmbienceStopEvent?.Post(gameObject);
            }
        }

        private void OnChangeWeather(Game.SceneWeatherData weatherData)
        {
            var currentZone = ZoneManagement.ZoneManager.Instance.CurrentZone;
            if (currentZone == null || !currentZone.TryGetComponent(out ZoneMusicComponent musicComp)) return;

            // TimeOfDay's numeric value indexes the zone's list, so the list must follow the
            // enum's order; a null entry is skipped.
            musicComp.TimeOfDayMusic[(int)weatherData.TimeOfDay]?.SetValue();
        }

        #endregion
    }
}
