/*
 * Holds the world map's game state: one ContinentData per continent config, each owning its zones
 * and their points of interest. Init builds the continents from the game configuration and listens
 * for the next-day event until Deinit. Load instead rebuilds them from a save, and Save writes
 * them back with the global POI id counter. Unlock, generate and day-change methods delegate to
 * continents or zones and then call CheckPoICountAndGenerateIfNeeded. That call forces generation
 * when unlocked zones hold no points of interest besides base points. "Unlocked zones" here means
 * unlocked zones inside unlocked continents.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.Logs;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Phase;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;


namespace Oblelin.Game.WorldMap
{
    [InitializableSingleton]
    public class WorldMapData : Singleton<WorldMapData>, IInitializable
    {
        private WorldMapConfig m_config;
        private Dictionary<ContinentConfig, ContinentData> m_continents;
        public IReadOnlyDictionary<ContinentConfig, ContinentData> Continents => m_continents;
        /// <summary>
        /// Yields every zone of every continent, locked or not, in dictionary enumeration order.
        /// </summary>
        public IEnumerable<ZoneData> Zones
        {
            get
            {
                foreach (ContinentData continentData in m_continents.Values)
                    foreach (ZoneData zone in continentData.Zones)
                        yield return zone;
            }
        }
        /// <summary>
        /// A zone that is unlocked inside a locked continent is skipped here, so it gets no
        /// generation or counting through this property.
        /// </summary>
        public IEnumerable<ZoneData> UnlockedZones
        {
            get
            {
                foreach (ContinentData continentData in m_continents.Values)
                {
                    if (!continentData.IsUnlocked)
                        continue;

                    foreach (ZoneData zone in continentData.Zones)
                    {
                        if (!zone.IsUnlocked)
                            continue;

                        yield return zone;
                    }
                }
            }
        }
        /// <summary>
        /// Holds the save only while Load is running and is reset to default once loading ends.
        /// </summary>
        public WorldMapDataSave CurrentSave { get; private set; }

        IEnumerable<Type> IInitializable.Dependencies => null;




        #region Public methods

        public void UnlockContinent(ContinentConfig continentConfig)
        {
            // The dictionary indexer throws KeyNotFoundException for a config that was not set up
            // or loaded.
            ContinentData continent = m_continents[continentConfig];
            continent.IsUnlocked = true;
            // The continent regenerates its content as soon as it opens, before the global check
            // for a map with no points of interest.
            continent.CleanupAndGenerate();

            CheckPoICountAndGenerateIfNeeded();
        }

        public void UnlockZone(ZoneConfig zoneConfig)
        {
            ZoneData zone = m_continents[zoneConfig.Continent].GetZone(zoneConfig);
            zone.IsUnlocked = true;

            // Regeneration is skipped when the zone has no unlocked POI types, leaving the count
            // check to fill an empty map.
            if (zone.HasUnlockedPoITypes())
                zone.CleanUpAndGenerate();

            CheckPoICountAndGenerateIfNeeded();
        }

        public ZoneData GetZone(ZoneConfig zoneConfig)
        {
            return m_continents[zoneConfig.Continent].GetZone(zoneConfig);
        }

        public void AddPOI(PointOfInterestConfig pointOfInterestConfig)
        {
            // Only static points of interest can be placed this way; any other config logs an
            // error and adds nothing.
            if (!pointOfInterestConfig.IsStatic)
            {
                Debug.LogError("Can add only static Point Of Interest");
                return;
            }

            ContinentConfig continent = pointOfInterestConfig.Continent;
            m_continents[continent].AddPOI(pointOfInterestConfig);
        }

        public void GeneratePoI(ZoneConfig zoneConfig, PointOfInterestTypeMask poiMask, MissionTypeMask missionTypeMask)
        {
            // A null zone config means every unlocked zone in an unlocked continent generates with
            // the same masks.
            if (zoneConfig == null)
            {
                foreach (ZoneData zone in UnlockedZones)
                    zone.GeneratePoI(poiMask, missionTypeMask);
            }
            else
            {
                ZoneData zone = GetZone(zoneConfig);
                zone.GeneratePoI(poiMask, missionTypeMask);
            }
        }

        public void CleanUpAndGenerate()
        {
            foreach (ContinentData continent in m_continents.Values)
            {
                if (!continent.IsUnlocked)
                    continue;

                foreach (ZoneData zone in continent.Zones)
                {
                    if (!zone.IsUnlocked)
                        continue;

                    zone.CleanUpAndGenerate();
                }
            }

            CheckPoICountAndGenerateIfNeeded();
        }

        /// <summary>
        /// Base points are not counted. If none of the other points exist, unlocked zones are tried
        /// in order with GeneratePoIAll(true), stopping at the first zone that gains one. Example:
        /// if zone A yields nothing and zone B yields two, zone C is left untouched. With no
        /// unlocked zones this does nothing.
        /// </summary>
        private void CheckPoICountAndGenerateIfNeeded()
        {
            if (GetPoICount() == 0)
            {
                foreach (ZoneData unlockedZone in UnlockedZones)
                {
                    unlockedZone.GeneratePoIAll(true);
                    if (GetPoICount(unlockedZone) > 0)
                        return;
                }
            }
        }

        public WorldMapDataSave Save()
        {
            List<ContinentSaveData> continents = new List<ContinentSaveData>(m_continents.Count);
            foreach (ContinentData continentData in m_continents.Values)
                continents.Add(continentData.Save());

            // The id counter is saved so that after loading, new points of interest continue
            // numbering from the saved value.
            return new WorldMapDataSave()
            {
                PointOfInteresetIdCounter = PointOfInterestData.Counter,
                Continents = continents,
                ConfigId = m_config.Id,
                Version = 1
            };
        }

        public void Load(WorldMapDataSave saveData)
        {
            CurrentSave = saveData;
            m_config = ObjectDatabase.Instance.GetObject<WorldMapConfig>(saveData.ConfigId);

            // The previous continents are replaced, not merged; a save listing the same continent
            // config twice makes Add throw.
            m_continents = new Dictionary<ContinentConfig, ContinentData>(saveData.Continents.Count);
            foreach (ContinentSaveData continent in saveData.Continents)
            {
                ContinentConfig continentConfig = ObjectDatabase.Instance.GetObject<ContinentConfig>(continent.ConfigId);
                ContinentData continentData = new ContinentData(continentConfig);
                // The continent is registered before its own Load runs, so it is already in the
                // dictionary while loading.
                m_continents.Add(continentConfig, continentData);
                continentData.Load(continent);
            }

            // Restored after the continents, so the counter ends at the saved value whatever
            // happened while they loaded.
            PointOfInterestData.Counter = saveData.PointOfInteresetIdCounter;
            CurrentSave = default;
        }

        public bool TryGetPOI(Predicate<PointOfInterestData> predicate, out PointOfInterestData result)
        {
            // Returns the first match in enumeration order, searching only unlocked zones of
            // unlocked continents.
            foreach (ZoneData zone in UnlockedZones)
            {
                foreach (PointOfInterestData data in zone.Points)
                {
                    if (predicate(data))
                    {
                        result = data;
                        return true;

                    }
                }
            }

            result = null;
            return false;
        }

        public bool HasUnseenContinents()
        {
            foreach (ContinentData continent in m_continents.Values)
            {
                if (!continent.IsUnlocked)
                    continue;
                if (!continent.WasSeen)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike UnlockedZones, this checks a zone's own lock flag only, so an unlocked zone in a
        /// locked continent can still count as unseen.
        /// </summary>
        public bool HasUnseenZones()
        {
            foreach (ContinentData continent in m_continents.Values)
            {
                foreach (ZoneData zone in continent.Zones)
                {
                    if (!zone.IsUnlocked)
                        continue;
                    if (!zone.WasSeen)
                        return true;
                }
            }

            return false;
        }

        #endregion

        #region Private methods
        private void OnNextDay()
        {
            // Every zone advances a day, including locked ones.
            foreach (ZoneData zone in Zones)
                zone.OnNextDay();

            CheckPoICountAndGenerateIfNeeded();
        }

        private int GetPoICount()
        {
            int count = 0;
            foreach (ZoneData zone in UnlockedZones)
                count += GetPoICount(zone);

            return count;
        }

        private int GetPoICount(ZoneData zone)
        {
            int count = 0;

            foreach (PointOfInterestData poi in zone.Points)
                if (poi.Config.Type != PointOfInterestType.BasePoint)
                    count++;

            return count;
        }

        #endregion

        #region IInitializable
        private void SetupContinents()
        {
            IReadOnlyList<ContinentConfig> continents = m_config.Continents;
            m_continents = new Dictionary<ContinentConfig, ContinentData>(continents.Count);
            foreach (ContinentConfig continentConfig in continents)
            {
                ContinentData continentData = new ContinentData(continentConfig);
                m_continents.Add(continentConfig, continentData);
                continentData.Setup();
            }

        }

        /// <summary>
        /// With a null zone config, the type unlock applies to every zone. Only zones whose own
        /// lock flag is unlocked generate right away, whether or not their continent is unlocked.
        /// </summary>
        public void UnlockPOIType(PointOfInterestTypeMask unlockPOIType, MissionTypeMask missionTypeMask, ZoneConfig config)
        {
            if (config == null)
            {
                foreach (ZoneData zoneData in Zones)
                {
                    zoneData.UnlockPOIType(unlockPOIType, missionTypeMask);
                    if (zoneData.IsUnlocked)
                        zoneData.GeneratePoI(unlockPOIType, missionTypeMask);
                }
            }
            else
            {
                ZoneData zone = m_continents[config.Continent].GetZone(config);
                zone.UnlockPOIType(unlockPOIType, missionTypeMask);
                if (zone.IsUnlocked)
                    zone.GeneratePoI(unlockPOIType, missionTypeMask);
            }

            CheckPoICountAndGenerateIfNeeded();
        }

        public Task Init()
        {
            WorldMapConfig config = GameConfiguration.Instance.WorldMap;
            m_config = config;
            // Builds a fresh ContinentData for each configured continent and calls Setup on it,
            // replacing anything loaded earlier.
            SetupContinents();

            EventBus.AddListener(PhaseEvents.NEXT_DAY, OnNextDay);

            return Task.CompletedTask;
        }

        public Task Deinit()
        {
            // Each continent clears its own content before the dictionary drops it.
            foreach (KeyValuePair<ContinentConfig,ContinentData> keyValue in m_continents)
            {
                keyValue.Value.Clear();
            }

            m_continents.Clear();

            EventBus.RemoveListener(PhaseEvents.NEXT_DAY, OnNextDay);

            return Task.CompletedTask;
        }

        #endregion
    }


}
