/*
 * Keeps one MissionData record per mission config in persistent save data and tracks the running
 * mission from the MISSION_STARTED and MISSION_OVER events. A record is created the first time its
 * config is looked up. After each load, entries whose config no longer resolves are dropped.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.SaveLoad;
using UnityEngine;
using UnityEngine.Rendering;
using Unity.Properties;

namespace Oblelin.Game.Combat.Missions
{
    public class MissionState : System.IDisposable
    {
        [GeneratePropertyBag]
        internal class Data
        {
            public List<MissionData> Missions = new List<MissionData>();
        }

        private List<MissionData> Missions => m_persistentData.Data.Missions;
        public MissionData ActiveMission { get; private set; }

        /// <summary>
        /// Searches linearly by config reference, and a miss creates and stores a new record, so
        /// the result is null only when creating that record fails.
        /// </summary>
        public MissionData GetMissionData(MissionConfig mission)
        {
            foreach (var missionData in Missions)
            {
                if (missionData.Config == mission)
                {
                    return missionData;
                }
            }

            return AddMission(mission);
        }

        private PersistentData<Data> m_persistentData = new PersistentData<Data>();

        public MissionState()
        {
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_STARTED, OnMissionStarted);
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
            
            m_persistentData.Setup(true);
            m_persistentData.SetAfterLoadHandler(ClearDeletedMissions);
        }

        private void ClearDeletedMissions(Data data)
        {
            // Delete old/removed missions from save:
            var missionsToDelete = ListPool<MissionData>.Get();
            // Entries are collected first and removed in a second loop, because removing from the
            // list inside its own foreach would throw InvalidOperationException.
            foreach (MissionData missionData in data.Missions)
            {
                if (missionData.Config == null)
                {
                    missionsToDelete.Add(missionData);
                }
            }
            foreach (MissionData missionData in missionsToDelete)
            {
                data.Missions.Remove(missionData);
            }
        }

        private MissionData AddMission(MissionConfig mission)
        {
            try
            {
                MissionData data = new MissionData(mission);
                Missions.Add(data);
                return data;
            }
            catch (System.Exception ex)
            {
                Debug.LogError($"Error while adding mission {mission.Name}");
                Debug.LogException(ex);
                // A failed construction is logged with the mission name and yields null without
                // adding anything to the list.
                return null;
            }
        }

        private void OnMissionStarted(MissionData mission)
        {
            ActiveMission = mission;
        }

        private void OnMissionOver(MissionData mission)
        {
            // Any mission ending clears the active mission, whichever mission it was.
            ActiveMission = null;
        }
        
        public void Dispose()
        {
            m_persistentData.Clear();
        }
    }
}
