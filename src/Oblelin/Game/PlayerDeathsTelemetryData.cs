/*
 * Counts player deaths by hooking the player's BaseDamageable DeathEvent whenever a mission starts
 * or the start zone loads, keeping one stored damageable so the handler is attached to at most one
 * at a time. Only the counter is marked as a property; the damageable reference is excluded.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using Unity.Properties;
using Oblelin.Game.Combat.Missions;

namespace Oblelin.Game
{
    public class PlayerDeathsTelemetryData : Engine.ITelemetryData
    {
        [DontCreateProperty]
        private BaseDamageable m_playerDamageable;
        
        [CreateProperty]
        private int m_playerDeathCounter = 0;

        public int PlayerDeathCounter => m_playerDeathCounter;

        void Engine.ITelemetryData.Deserialize(object data)
        {
            // Copies only the counter; the damageable hook is left to Enable and later events.
            m_playerDeathCounter = ((PlayerDeathsTelemetryData)data).m_playerDeathCounter;
        }

        object Engine.ITelemetryData.Serialize()
        {
            // Returns the live object, so deaths counted later change what the caller holds.
            return this;
        }

        void Engine.ITelemetryData.Enable()
        {
            // Subscribing hooks no damageable yet; deaths count only after a mission starts or the
            // start zone loads.
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
        }

        /// <summary>
        /// Unsubscribes from the last damageable that was stored; earlier ones were unsubscribed
        /// when OnMissionStarted or OnZoneLoaded replaced them.
        /// </summary>
        void Engine.ITelemetryData.Disable()
        {
            if (m_playerDamageable != null)
            {
                m_playerDamageable.DeathEvent -= OnPlayerDeath;
            }
            EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
        }

        /// <summary>
        /// Each call removes the handler from the previously stored damageable before adding it
        /// to DeathEvent, so one death is counted once.
        /// </summary>
        private void OnMissionStarted(MissionData missionData)
        {
            if (m_playerDamageable != null)
            {
                m_playerDamageable.DeathEvent -= OnPlayerDeath;
            }
            // Fetches the current player's damageable fresh instead of reusing the stored one.
            m_playerDamageable = GameData.Instance.Player.GetComponent<BaseDamageable>();
            m_playerDamageable.DeathEvent += OnPlayerDeath; 
        }
        
        private void OnZoneLoaded(Zone zone)
        {
            // Any other zone keeps the previously stored damageable and its hook.
            if (zone.Id != GameConfiguration.Instance.StartZone)
            {
                return; // We don't want to subscribe to player death for not missions zones
            }
           
            if (m_playerDamageable != null)
            {
                m_playerDamageable.DeathEvent -= OnPlayerDeath;
            }
            m_playerDamageable = GameData.Instance.Player.GetComponent<BaseDamageable>();
            m_playerDamageable.DeathEvent += OnPlayerDeath;
        }

        private void OnPlayerDeath()
        {
            // Counts every DeathEvent raised by the hooked damageable and dispatches no event.
            m_playerDeathCounter++;
        }
        
        public override string ToString()
        {
            return $"{m_playerDeathCounter}";
        }
        
        void Engine.ITelemetryData.Clear()
        {
            // Only the count is reset; the current hook stays in place.
            m_playerDeathCounter = 0;
        }
    }
}
