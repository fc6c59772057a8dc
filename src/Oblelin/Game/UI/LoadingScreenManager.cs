/*
 * Picks and drives a loading screen during zone loads and reports weighted progress. When a zone
 * load begins, mission loads get the mission screen with its point-of-interest panel and all
 * others get the general screen; the chosen screen's close task goes into the load parameters.
 * Progress sums per-system duration weights from the serialized array, timed against the zone
 * manager's current system index. When the zone waits for the player system, the current screen is
 * closed.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.UI.WorldMap;
using Oblelin.Game.WorldMap;
using Oblelin.Game.ZoneManagement;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class LoadingScreenManager : MonoSingleton<LoadingScreenManager>
    {
        /// <summary>
        /// Expected seconds per loading system, in ZoneManager.SystemIndex order; also used as
        /// relative weights.
        /// </summary>
        [SerializeField] private float[] m_systemsDuration = new float[] { };
        /// <summary>
        /// -1 means no system has been timed yet, so the first progress call starts the clock.
        /// </summary>
        private int m_prevSystemIndex = -1;
        private float m_started;

        [SerializeField] private UI.LoadingScreen   m_loadingScreen;
        [SerializeField] private UI.LoadingScreen   m_missionLoadingScreen;
        private UI.LoadingScreen                    m_current;

        private float m_totalWeight;

        protected override void OnAwake()
        {
            for (int i = 0; i < m_systemsDuration.Length; i++)
            {
                m_totalWeight += m_systemsDuration[i];
            }
            
            EventBus.AddListener<(Engine.ZoneManagement.Zone, ZoneLoadingParameters)>(
                ZoneEvents.ON_BEFORE_ZONE_LOAD, OnZoneLoadStarted);
            
            EventBus.AddListener<Engine.ZoneManagement.Zone>(
                ZoneEvents.WAITING_PLAYER_SYSTEM, OnZoneLoadFinished);
        }

        protected override void OnMonoDestroy()
        {
            base.OnMonoDestroy();
            
            EventBus.RemoveListener<(Engine.ZoneManagement.Zone, ZoneLoadingParameters)>(
                ZoneEvents.ON_BEFORE_ZONE_LOAD, OnZoneLoadStarted);
            
            EventBus.RemoveListener<Engine.ZoneManagement.Zone>(
                ZoneEvents.WAITING_PLAYER_SYSTEM, OnZoneLoadFinished);
        }

        private void OnZoneLoadStarted((Engine.ZoneManagement.Zone, ZoneLoadingParameters) tuple)
        {
            // A MissionZoneParameter in the load parameters selects the mission screen.
            if (tuple.Item2.TryGet(out MissionZoneParameter parameter))
            {
                try
                {
                    PointOfInterestData poi = parameter.PoI;

                    m_missionLoadingScreen.Setup(ZoneLoadProgress);
                    
                    // Setup POI panel
                    PointOfInterestInfoLogic poiInfo = m_missionLoadingScreen.GetComponentInChildren<PointOfInterestInfoLogic>();
                    poiInfo.Setup(poi);
                    poiInfo.Show();
                }
                catch (System.Exception e)
                {
                    // A failure while filling the mission panel is only logged; the mission screen
                    // is still assigned below so the load can close it.
                    Debug.LogException(e);
                }

                
                m_current = m_missionLoadingScreen;
            }
            else
            {
                m_loadingScreen.Setup(ZoneLoadProgress);

                m_current = m_loadingScreen;
            }
            
            // The load can await this task, which completes once the chosen screen starts closing.
            var waitingParamters = tuple.Item2.GetOrAdd<WaitingForPlayerZoneParameter>();
            waitingParamters.Task = m_current.WaitWhenClosed(default);
        }

        private float ZoneLoadProgress()
        {
            var zoneManager = ZoneManager.Instance;
            // The clock restarts whenever the zone manager moves to a new system.
            if (m_prevSystemIndex != zoneManager.SystemIndex)
            {
                m_started = Time.time;
                m_prevSystemIndex = zoneManager.SystemIndex;
            }

            float finished = 0f;
            for (int i = 0; i < zoneManager.SystemIndex; i++)
            {
                finished += m_systemsDuration[i];
            }

            finished /= m_totalWeight;

            float weight = m_systemsDuration[zoneManager.SystemIndex];

            float currentDuration = Mathf.Clamp(Time.time - m_started, 0f, weight);

            // Example: durations {2, 3, 5}, total 10, at index 1 after 1.5 s: finished is 2/10 =
            // 0.2, elapsed is clamped to 3, result 0.2 + 1.5/10 = 0.35. A system that overruns its
            // duration stalls at its share until the index advances.
            return finished + currentDuration / m_totalWeight;
        }

        private void OnZoneLoadFinished(Engine.ZoneManagement.Zone zone)
        {
            // Reset so the next load restarts timing from its first system.
            m_prevSystemIndex = -1;
            m_current.Close();
        }

        /// <summary>
        /// Shows only the general screen with a caller-supplied progress source, outside the
        /// zone-load flow.
        /// </summary>
        public void ShowLoadingScreen(UI.LoadingScreen.ProgressGetter progressGetter)
        {
            m_loadingScreen.Setup(progressGetter);
        }

        public void HideLoadingScreen()
        {
            m_loadingScreen.Close();
        }
        
        public bool IsActive()
        {
            return m_loadingScreen.gameObject.activeSelf || m_missionLoadingScreen.gameObject.activeSelf;
        }
    }
}
