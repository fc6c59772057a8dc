/*
 * Runtime state of one continent: an unlock flag, a seen flag and one ZoneData per ZoneConfig,
 * keyed by config. Setup creates the zones from the config, and Load rebuilds them from saved zone
 * ids looked up in the object database. Save produces the matching ContinentSaveData. Clear
 * empties every zone and the dictionary, and CleanupAndGenerate regenerates only unlocked zones.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;

namespace Oblelin.Game.WorldMap
{
    public class ContinentData
    {
        //=========================================
        // Public members

        public ContinentConfig Config { get; }

        private bool m_isUnlocked;

        /// <summary>
        /// Keyed by ZoneConfig so GetZone and AddPOI can find a zone from a config reference; a
        /// config missing from it makes both throw KeyNotFoundException.
        /// </summary>
        private Dictionary<ZoneConfig, ZoneData> m_zones;

        public IReadOnlyCollection<ZoneData> Zones => m_zones.Values;

        public bool IsUnlocked
        {
            get => m_isUnlocked;
            // Every assignment dispatches CONTINENT_LOCK_STATE_CHANGED with the tuple (continent,
            // new value), even when the value is unchanged.
            set
            {
                m_isUnlocked = value;
                EventBus.Dispatch(WorldMapEvents.CONTINENT_LOCK_STATE_CHANGED, (this, m_isUnlocked));
            }
        }

        public bool WasSeen { get; set; }

        public ContinentData(ContinentConfig config)
        {
            Config = config;
            m_zones = new Dictionary<ZoneConfig, ZoneData>(Config.Zones.Count);
        }

        public ZoneData GetZone(ZoneConfig zoneConfig)
        {
            return m_zones[zoneConfig];
        }

        public void Setup()
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so a zone listed twice in
            // the config, or a second Setup call, fails here.
            foreach (var zoneConfig in Config.Zones)
            {
                var zoneData = new ZoneData(zoneConfig);

                m_zones.Add(zoneConfig, zoneData);

                zoneData.Setup();
            }
        }

        public void AddPOI(PointOfInterestConfig pointOfInterestConfig)
        {
            // The POI's own Zone decides where it goes, so it must be one of this continent's
            // zones.
            var zoneConfig = pointOfInterestConfig.Zone;
            m_zones[zoneConfig].AddPOI(pointOfInterestConfig);
        }

        public ContinentSaveData Save()
        {
            var saveZones = new List<ZoneSaveData>(m_zones.Count);
            foreach (var zoneData in m_zones.Values)
            {
                saveZones.Add(zoneData.Save());
            }

            return new ContinentSaveData()
            {
                ConfigId = Config.Id,
                IsUnlocked = IsUnlocked,
                Zones = saveZones
            };
        }

        public void Load(ContinentSaveData continentSave)
        {
            // Drops any zones already present without calling Clear on them and rebuilds the
            // dictionary sized to the save.
            m_zones = new Dictionary<ZoneConfig, ZoneData>(continentSave.Zones.Count);
            foreach (var zoneSave in continentSave.Zones)
            {
                var zoneConfig = ObjectDatabase.Instance.GetObject<ZoneConfig>(zoneSave.ConfigId);

                var zoneData = new ZoneData(zoneConfig);
                m_zones.Add(zoneConfig, zoneData);
                
                zoneData.Load(zoneSave);
            }

            // Writes the field directly, so loading does not dispatch
            // CONTINENT_LOCK_STATE_CHANGED.
            m_isUnlocked = continentSave.IsUnlocked;
        }

        public void Clear()
        {
            foreach (var zoneData in m_zones.Values)
            {
                zoneData.Clear();
            }
            // Each zone is cleared before the dictionary is emptied; afterwards GetZone throws
            // until Setup or Load runs again.
            m_zones.Clear();
        }

        public void CleanupAndGenerate()
        {
            foreach (var zone in m_zones.Values)
            {
                // Locked zones are left untouched.
                if (zone.IsUnlocked)
                {
                    zone.CleanUpAndGenerate();
                }
            }
        }
    }
}
