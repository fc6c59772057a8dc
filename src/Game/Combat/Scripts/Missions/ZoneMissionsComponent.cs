/*
 * Serializable zone component that holds the mission configs belonging to one zone, plus that zone
 * itself. OnAttached records the parent zone. FindAllLinkedMissions scans every cached
 * MissionConfig in the object database and appends those whose Zone is the parent.
 * OnMissionsChanged does the reverse and points every listed, non-null mission back at the parent.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Combat.Missions;
using Game.Combat.Scripts.Missions;
using UnityEngine;

namespace Game.Combat.Scripts.Missions
{
    [System.Serializable]
    public class ZoneMissionsComponent : IZoneComponent,
        IZoneComponentOnAttachToZoneListener
    {
        [SerializeField] private List<MissionConfig> m_missions = new List<MissionConfig>();
        [SerializeField] private Zone m_parent;

        public IEnumerable<MissionConfig> Missions => m_missions;

        private void FindAllLinkedMissions()
        {
            var missionConfigs = SingletonScriptableObject<Oblelin.Engine.Database.ObjectDatabase>.Instance.GetObjectsCached<MissionConfig>();
            foreach (var missionConfig in missionConfigs)
            {
                // The Contains check keeps the list free of duplicates when the scan runs again
                // over missions that are already listed.
                if (missionConfig.Zone == m_parent && m_missions.Contains(missionConfig) == false)
                    m_missions.Add(missionConfig);
            }
        }

        private void OnMissionsChanged()
        {
            // A null list is skipped entirely, and null entries inside the list are skipped one by
            // one.
            if (m_missions == null)
                return;
            
            foreach (var mission in m_missions)
            {
                if (mission != null)
                    mission.Zone = m_parent;
            }
        }

        public void OnAttached(Zone zone)
        {
            this.m_parent = zone;
        }
    }
}
