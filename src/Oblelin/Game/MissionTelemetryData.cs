/*
 * Counts story and random missions started and completed by listening to mission events between
 * Enable and Disable. Serialize returns the live object, and Deserialize reads either another
 * instance of this class or a boxed Data struct, filling the same four counters. Unlike the loot
 * counters, these increments dispatch no events.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine;
using Oblelin.Game.Combat.Missions;
using UnityEngine;
using Sirenix.OdinInspector;
using Unity.Properties;

namespace Oblelin.Game
{
    public class MissionTelemetryData : ITelemetryData
    {
        /// <summary>
        /// Only used to read saved values in the Data layout; nothing but Deserialize writes it.
        /// </summary>
        public struct Data
        {
            public int StoryMissionPlayedCount;
            public int StoryMissionCompleteCount;
            public int RandomMissionPlayedCount;
            public int RandomMissionCompleteCount;
        }

        /// <summary>
        /// Excluded from the generated property bag, unlike the four counters, which are marked for
        /// it.
        /// </summary>
        [DontCreateProperty]
        Data m_data;
        
        [CreateProperty]
        private int m_storyMissionPlayedCount = 0;
        
        [CreateProperty]
        private int m_storyMissionCompleteCount = 0;
        
        [CreateProperty]
        private int m_randomMissionPlayedCount = 0;
        
        [CreateProperty]
        private int m_randomMissionCompleteCount = 0;

        public int StoryMissionPlayedCount => m_storyMissionPlayedCount;
        
        public int StoryMissionCompleteCount => m_storyMissionCompleteCount;

        public int RandomMissionPlayedCount => m_randomMissionPlayedCount;

        public int RandomMissionCompleteCount => m_randomMissionCompleteCount;

        public void Deserialize(object data)
        {
            // Data of neither type, or null, makes the unboxing cast in the else branch throw.
            if (data is MissionTelemetryData missionTelemetryData)
            {
                // Reads the other instance's private fields directly, which C# allows within the
                // same class.
                m_storyMissionPlayedCount = missionTelemetryData.m_storyMissionPlayedCount;
                m_storyMissionCompleteCount = missionTelemetryData.m_storyMissionCompleteCount;
                m_randomMissionPlayedCount = missionTelemetryData.m_randomMissionPlayedCount;
                m_randomMissionCompleteCount = missionTelemetryData.m_randomMissionCompleteCount;
            }
            else
            {
                /*Below code is here for legacy purposes. If you play a build with the Old Telemetry System
                   * MissionTelemetryData is serialized with Data struct so we need to deserialize based on that format*/
                m_data = (Data)data;
                m_storyMissionPlayedCount = m_data.StoryMissionPlayedCount;
                m_storyMissionCompleteCount = m_data.StoryMissionCompleteCount;
                m_randomMissionPlayedCount = m_data.RandomMissionPlayedCount;
                m_randomMissionCompleteCount = m_data.RandomMissionCompleteCount;
            }
        }

        public void Disable()
        {
            EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
            EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
        }

        public void Enable()
        {
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
        }

        public object Serialize()
        {
            // Returns the live object, so later mission events change what the caller holds.
            return this;
        }

        private void OnMissionStarted(MissionData missionData)
        {
            // Every type other than Story counts as random.
            if (missionData.PoIType == WorldMap.PointOfInterestType.Story)
            {
                m_storyMissionPlayedCount++;
            }
            else
            {
                m_randomMissionPlayedCount++;
            }
        }

        private void OnMissionOver(MissionData missionData)
        {
            // Only Complete status counts, so played minus complete gives the runs that ended some
            // other way or have not ended.
            if (missionData.MissionStatus == MissionStatus.Complete)
            {
                // Uses the same Story-or-else split as OnMissionStarted.
                if (missionData.PoIType == WorldMap.PointOfInterestType.Story)
                {
                    m_storyMissionCompleteCount++;
                }
                else
                {
                    m_randomMissionCompleteCount++;
                }
            }
        }

        public override string ToString()
        {
            return $"StoryMissions: {m_storyMissionPlayedCount} StoryMissionComplete: {m_storyMissionCompleteCount} " +
                   $"RandomMissions: {m_randomMissionPlayedCount} RandomMissionComplete: {m_randomMissionCompleteCount}";
        }

        public void Clear()
        {
            // Resets the counters only; m_data keeps any values read from the old layout.
            m_storyMissionPlayedCount = 0;
            m_storyMissionCompleteCount = 0;
            m_randomMissionPlayedCount = 0;
            m_randomMissionCompleteCount = 0;
        }
    }
}
