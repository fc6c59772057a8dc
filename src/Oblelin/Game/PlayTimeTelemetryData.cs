/*
 * Tracks play time as banked seconds plus the time since m_startTime, read from TelemetryTime's
 * clock. Enable, Deserialize and new games restart the open interval; Disable and Serialize bank
 * it.
 */
using UnityEngine;
using Oblelin.Engine.Events;
using Sirenix.OdinInspector;
using Unity.Properties;

namespace Oblelin.Game
{
    public class PlayTimeTelemetryData : Engine.ITelemetryData
    {
        [CreateProperty]
        private double m_playTime = 0;
        [DontCreateProperty]
        private double m_startTime;

        public double PlayTime
        {
            get
            {
                // Banked 100 s with the interval started at 50 s and the clock at 80 s gives 130
                // s, without changing any state.
                double currentPlayTime = TelemetryTime.RealtimeSinceStartupAsDouble - m_startTime;
                return m_playTime + currentPlayTime;
            }
        }

        void Engine.ITelemetryData.Deserialize(object data)
        {
            m_playTime = ((PlayTimeTelemetryData)data).m_playTime;
            // Restarts the interval, so time before loading is not added on top of the loaded
            // total.
            m_startTime = TelemetryTime.RealtimeSinceStartupAsDouble;
        }

        void Engine.ITelemetryData.Disable()
        {
            EventBus.RemoveListener(GameEvents.NEW_GAME, OnNewGame);

            double currentPlayTime = TelemetryTime.RealtimeSinceStartupAsDouble - m_startTime;
            // Banks the open interval, so time spent disabled is not counted; Enable later
            // restarts it.
            m_playTime += currentPlayTime;
        }

        void Engine.ITelemetryData.Enable()
        {
            EventBus.AddListener(GameEvents.NEW_GAME, OnNewGame);
            m_startTime = TelemetryTime.RealtimeSinceStartupAsDouble;
        }

        /// <summary>
        /// Banks elapsed time and restarts m_startTime, so each interval is counted only once.
        /// </summary>
        object Engine.ITelemetryData.Serialize()
        {
            double now = TelemetryTime.RealtimeSinceStartupAsDouble;
            double currentPlayTime = now - m_startTime;
            m_playTime += currentPlayTime;
            m_startTime = now;
            
            return this;
        }

        private void OnNewGame()
        {
            // Restarts the interval without banking it, so time since the last bank is dropped.
            m_startTime = TelemetryTime.RealtimeSinceStartupAsDouble;
        }

        public override string ToString()
        {
            return PlayTime.ToString();
        }
        
        void Engine.ITelemetryData.Clear()
        {
            // Leaves m_startTime as it is, so the open interval still counts after clearing.
            m_playTime = 0;
        }
    }
}
