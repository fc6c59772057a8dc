/*
 * Keeps the runtime state of one world map zone: its points of interest, the slots they sit in,
 * the cooldown of each POI pool, and the masks of locked POI and mission types. After construction
 * from a ZoneConfig, the zone is filled either by Setup, from the config's POIs, or by Load, from
 * a save. Save writes the same state back. Each OnNextDay advances every POI and disposes of the
 * expired or finished ones, which frees their slots and starts pool cooldowns. Pools whose
 * cooldown reaches zero are then refilled through GeneratePoIContext. That context receives this
 * zone's own POI list, slot array and weights dictionary, not copies. Listeners learn of changes
 * through the POI created/destroyed, terraform and lock-state events.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Game.Phase;
using System;
using System.Collections.Generic;
using System.Linq;
using Oblelin.Game.Combat.Missions;
using Game.Combat.Missions;

namespace Oblelin.Game.WorldMap
{
    using UnityEngine;

    public class ZoneData
    {
        /// <summary>
        /// A pool with this cooldown is idle; OnNextDay only counts down and regenerates pools at 0
        /// or above.
        /// </summary>
        private const int COOLDOWN_NOT_STARTED = -1;

        /// <summary>
        /// Handed to every GeneratePoIContext this zone builds, so it persists between generations.
        /// Save does not write it.
        /// </summary>
        private Dictionary<ConfigId, int> m_lastGenerationWeights = new Dictionary<ConfigId, int>();

        private List<PointOfInterestData> m_pois;

        /// <summary>
        /// One entry per available position in the config. An entry holds the POI placed there and
        /// the index of the pool it came from; default (null POI, pool 0) means empty.
        /// </summary>
        private PointOfInterestSlotData[] m_poiSlots;

        private bool m_isUnlocked;
        private PointOfInterestTypeMask m_lockedPOITypes;
        private MissionTypeMask m_lockedMissionTypes;
        /// <summary>
        /// Matches Config.PoIPoolConfigs index for index; the cooldown at index i belongs to pool
        /// config i.
        /// </summary>
        private PoIPoolData[] m_poiPoolDatas;

        public BiomeType Biome { get; private set; }
        public bool IsUnlocked
        {
            get => m_isUnlocked;
            // Raises ZONE_LOCK_STATE_CHANGED on every set, even when the value is unchanged. Load
            // writes the field directly, so loading raises no event.
            internal set
            {
                m_isUnlocked = value;
                EventBus.Dispatch(WorldMapEvents.ZONE_LOCK_STATE_CHANGED, (this, value));
            }
        }

        public bool WasSeen { get; set; }

        public ZoneConfig Config { get; }
        public IReadOnlyList<PointOfInterestData> Points => m_pois;

        public ZoneData(ZoneConfig config)
        {
            Config = config;

            Biome = config.Biome;
            m_pois = new List<PointOfInterestData>(config.PointsOfInterest.Count);
            var maxSlots = config.AvailablePositions;
            m_poiSlots = new PointOfInterestSlotData[maxSlots.Count];
            m_poiPoolDatas = new PoIPoolData[config.PoIPoolConfigs.Length];
            for (int i = 0; i < m_poiPoolDatas.Length; i++)
            {
                // Every pool starts idle, so nothing regenerates on a day tick until a cooldown is
                // started.
                m_poiPoolDatas[i].Cooldown = COOLDOWN_NOT_STARTED;
            }

            m_lockedPOITypes = config.LockedTypes;
            m_lockedMissionTypes = config.LockedMissionTypes;
        }

        private void Log(string message)
        {
            _ = ECS.GetExistingSystem<DaySystem>().CurrentDay;
        }

        /// <summary>
        /// Reads the current day from DaySystem, so that system must exist whenever an error is
        /// logged.
        /// </summary>
        private void LogError(string message)
        {
            var day = ECS.GetExistingSystem<DaySystem>().CurrentDay;
            Debug.LogError($"[WORLD_MAP] ({Config.name}) day: {day} {message}");
        }

        /// <summary>
        /// Appends a POI for each configured one and sets it up. No slot is touched and no
        /// POI_CREATED is raised, unlike AddPOI.
        /// </summary>
        public void Setup()
        {
            foreach (var poi in Config.PointsOfInterest)
            {
                var poiData = PointOfInterestData.Create(poi);
                poiData.Setup();
                m_pois.Add(poiData);
            }
        }

        /// <summary>
        /// Inverting the locked mask gives the unlocked types. If Mission is the only unlocked
        /// type, the result depends on at least one mission type being unlocked. If several types
        /// are unlocked, the mission mask is not checked at all.
        /// </summary>
        public bool HasUnlockedPoITypes()
        {
            var poiTypeMask = FlagEnumTraits<PointOfInterestTypeMask>.Inverse(m_lockedPOITypes);
            if (poiTypeMask == PointOfInterestTypeMask.Mission)
            {
                return m_lockedMissionTypes != FlagEnumTraits<MissionTypeMask>.FullMask;
            }
            return poiTypeMask != 0;
        }

        /// <summary>
        /// Non-static POIs are announced as destroyed and removed, every slot is emptied, and then
        /// each pool is regenerated unforced. Pool cooldowns are left as they are. Static POIs
        /// never sit in a slot, so clearing the slots doesn't detach them.
        /// </summary>
        public void CleanUpAndGenerate()
        {
            foreach (var poi in m_pois)
            {
                if (!poi.Config.IsStatic)
                {
                    EventBus.Dispatch(WorldMapEvents.POI_DESTROYED, poi);
                }
            }
            //Remove non static pois
            m_pois.RemoveAll(x => !x.Config.IsStatic);

            //Clear poi slots
            for (int i = 0; i < m_poiSlots.Length; i++)
            {
                m_poiSlots[i] = default;
            }

            //Generate based on available slots before clean up
            GeneratePoIAll();
        }

        /// <summary>
        /// Destroys every POI, static ones included, but leaves slots and pool cooldowns untouched.
        /// </summary>
        public void Clear()
        {
            foreach (var poi in m_pois)
            {
                EventBus.Dispatch(WorldMapEvents.POI_DESTROYED, poi);
            }
            m_pois.Clear();
        }

        /// <summary>
        /// Rebuilds the POI list from the save and maps each POI by Id so slots can be resolved. A
        /// duplicate Id makes Dictionary.Add throw. The legacy PlacedPoIs layout is applied before
        /// Slots, so when both exist the Slots data wins.
        /// </summary>
        public void Load(ZoneSaveData zoneSave)
        {
            //Add static poi to map
            m_pois = new List<PointOfInterestData>(zoneSave.PointsOfInterest.Count);
            var poiMap = new Dictionary<int, PointOfInterestData>();
            foreach (var save in zoneSave.PointsOfInterest)
            {
                var data = new PointOfInterestData(save);
                m_pois.Add(data);
                poiMap.Add(data.Id, data);
            }

            if (zoneSave.PlacedPoIs != null)
            {
                LoadPlacedPois(zoneSave, poiMap);
            }

            if (zoneSave.Slots != null)
            {
                LoadPoISlots(zoneSave, poiMap);
            }

            if (zoneSave.PoIPoolDatas != null)
            {
                LoadPoIPoolData(zoneSave);
            }

            m_lockedMissionTypes = zoneSave.LockedMissionTypes;
            m_lockedPOITypes = zoneSave.LockedPointOfInterestTypeMask;
            // Sets the field directly, so no lock-state event is raised while loading.
            m_isUnlocked = zoneSave.IsUnlocked;


            WasSeen = zoneSave.WasSeen;
            var worldMapSave = WorldMapData.Instance.CurrentSave;
            // In a version 0 world map save, every mission type stays locked unless the map was
            // already generated, and the POI lock mask comes from the world map save instead of
            // the zone.
            if (worldMapSave.Version == 0) //Migration
            {
                m_lockedMissionTypes = worldMapSave.Generated ? 0 : FlagEnumTraits<MissionTypeMask>.FullMask;
                m_lockedPOITypes = worldMapSave.LockedPointOfInterestTypeMask;
            }

        }

        /// <summary>
        /// Copies only as many slots as both arrays share; extra saved slots are dropped, and extra
        /// current slots keep their previous state. Id 0 marks an empty slot. An unknown id skips
        /// the slot, leaving whatever was there.
        /// </summary>
        private void LoadPoISlots(ZoneSaveData zoneSave, Dictionary<int, PointOfInterestData> poiMap)
        {
            var count = Mathf.Min(m_poiSlots.Length, zoneSave.Slots.Length);
            for (var i = 0; i < count; i++)
            {
                var slot = zoneSave.Slots[i];
                var id = slot.PointOfInterestId;

                PointOfInterestData poi = null;
                if (id != 0) //Non-empty slot
                {
                    var hasPoi = poiMap.TryGetValue(id, out poi);
                    if (!hasPoi)
                    {
                        Log($"Can't find PoI data with id {slot.PointOfInterestId}");
                        continue;
                    }
                }
                m_poiSlots[i].POI = poi;
                m_poiSlots[i].PoolIndex = slot.PoolIndex;
            }
        }

        private void LoadPoIPoolData(ZoneSaveData zoneSave)
        {
            // Pools beyond the saved count keep their constructor state (idle), and surplus saved
            // pools are ignored.
            var count = Mathf.Min(m_poiPoolDatas.Length, zoneSave.PoIPoolDatas.Length);
            for (var i = 0; i < count; i++)
            {
                m_poiPoolDatas[i] = zoneSave.PoIPoolDatas[i];
            }
        }

        /// <summary>
        /// The legacy format stores only POI ids per slot, so PoolIndex is never restored and keeps
        /// its prior value.
        /// </summary>
        [Obsolete]
        private void LoadPlacedPois(ZoneSaveData zoneSave, Dictionary<int, PointOfInterestData> poiMap)
        {
            var count = Mathf.Min(m_poiSlots.Length, zoneSave.PlacedPoIs.Length);
            for (var i = 0; i < count; i++)
            {
                PointOfInterestData poi = null;
                if (zoneSave.PlacedPoIs[i] != 0) //Non-empty slot
                {
                    var hasPoi = poiMap.ContainsKey(zoneSave.PlacedPoIs[i]);

                    if (!hasPoi)
                    {
                        Debug.LogWarning($"[WORLD_MAP] ({Config.name}) Can't find PoI data with id {zoneSave.PlacedPoIs[i]}");
                        continue;
                    }

                    poi = poiMap[zoneSave.PlacedPoIs[i]];
                }
                m_poiSlots[i].POI = poi;
            }
        }

        /// <summary>
        /// Slot POIs are saved as their Id, or 0 for an empty slot, matching the check in
        /// LoadPoISlots. PlacedPoIs is written as null, so a reloaded save takes only the Slots
        /// path.
        /// </summary>
        public ZoneSaveData Save()
        {
            //Save static poi
            var pois = new List<PointOfInterestSaveData>(m_pois.Count);
            foreach (var poi in m_pois)
            {
                pois.Add(poi.Save());
            }

            var slots = new PointOfInterestSlotSaveData[m_poiSlots.Length];
            for (var i = 0; i < m_poiSlots.Length; i++)
            {
                var slot = m_poiSlots[i];
                slots[i] = new PointOfInterestSlotSaveData
                {
                    PointOfInterestId = slot.POI == null ? 0 : slot.POI.Id,
                    PoolIndex = slot.PoolIndex,
                };
            }

            var poiPoolDatas = new PoIPoolData[m_poiPoolDatas.Length];
            // Pool data goes into a fresh array, so later changes to this zone's array don't alter
            // the returned save object.
            Array.Copy(m_poiPoolDatas, poiPoolDatas, m_poiPoolDatas.Length);

            return new ZoneSaveData
            {
                ConfigId = Config.Id,
                IsUnlocked = IsUnlocked,
                PointsOfInterest = pois,
                PlacedPoIs = null,
                Slots = slots,
                PoIPoolDatas = poiPoolDatas,
                LockedPointOfInterestTypeMask = m_lockedPOITypes,
                LockedMissionTypes = m_lockedMissionTypes,
                WasSeen = WasSeen,
            };
        }

        /// <summary>
        /// Only the runtime Biome changes; Config.Biome, the POIs and the pools stay as they were.
        /// </summary>
        public void Terraform(BiomeType targetBiome)
        {
            Biome = targetBiome;
            EventBus.Dispatch(WorldMapEvents.TERRAFORM, this);
        }

        /// <summary>
        /// Walks the POIs backwards because Dispose removes index i, and a forward walk would skip
        /// the element after each removal. Mission POIs go when expired. Non-repeatable ones also
        /// go once their mission is complete, or, if non-static, once it has failed. Static
        /// completions start no cooldown, since they hold no slot. Non-static, non-mission POIs go
        /// when visited, which starts a cooldown, or when expired, which goes through
        /// HandleExpiredPoI. Static non-mission POIs are never removed here.
        /// </summary>
        public void OnNextDay()
        {
            var poiPoolIndex = -1;
            for (int i = m_pois.Count - 1; i >= 0; i--)
            {
                var poi = m_pois[i];
                poi.OnNewTurn();
                if (poi.Config is MissionPoIConfig missionPoIConfig)
                {
                    if (poi.IsExpired)
                    {
                        Dispose(poi, out poiPoolIndex, i);
                        StartCooldownInPoiPool(poiPoolIndex);
                        Log($"{poi.Config.name} expired");
                    }
                    else if(!missionPoIConfig.Mission.Repeatable)   
                    {
                        var missionData = Singleton<GameData>.Instance.MissionState.GetMissionData(missionPoIConfig.Mission);
                        if (poi.Config.IsStatic && missionData.MissionStatus == MissionStatus.Complete)
                        {
                            Dispose(poi, out poiPoolIndex,  i);
                            Log($"{poi.Config.name} completed");
                        }
                        else if(!poi.Config.IsStatic && (missionData.MissionStatus == MissionStatus.Fail || missionData.MissionStatus == MissionStatus.Complete))
                        {
                            Dispose(poi, out poiPoolIndex, i);
                            StartCooldownInPoiPool(poiPoolIndex);
                            Log($"{poi.Config.name} visited");
                        }
                    }
                }else if(!poi.Config.IsStatic)
                {
                    if (poi.IsExpired || poi.IsVisited)
                    {
                        Dispose(poi, out poiPoolIndex, i);
                        if (poi.IsVisited)
                        {
                            StartCooldownInPoiPool(poiPoolIndex);
                            Log($"{poi.Config.name} visited");
                        }
                        else if (poi.IsExpired)
                        {
                            HandleExpiredPoI(poiPoolIndex);
                        }
                    }
                }
            }

            // Runs after the disposals, so a cooldown started earlier in this call is already
            // counted down today. Trace: set to 3, then 2 by the end of today; 1 and 0 on the next
            // two days; on the third day after, 0 triggers generation and becomes -1, idle. A
            // cooldown set to 0 by HandleExpiredPoI regenerates the same day.
            for (var i = 0; i < m_poiPoolDatas.Length; i++)
            {
                var poiPoolData = m_poiPoolDatas[i];
                if (poiPoolData.Cooldown >= 0) //Pool not free
                {
                    if (poiPoolData.Cooldown == 0)
                    {
                        GeneratePoIs(i, false);
                    }
                    m_poiPoolDatas[i].Cooldown--;
                }
            }
        }

        /// <summary>
        /// The expired POI's slot has already been freed by Dispose. If its pool is not counting
        /// down and has no occupied slot left, the cooldown is set to 0 so the pool loop in
        /// OnNextDay refills it at once. An index of -1 comes from a POI whose slot was not found,
        /// and is only logged.
        /// </summary>
        private void HandleExpiredPoI(int poiPoolIndex)
        {
            if (poiPoolIndex < 0 || poiPoolIndex >= m_poiPoolDatas.Length)
            {
                LogError($"index:{poiPoolIndex} Invalid poi pool index");
                return;
            }
            var poiPool = m_poiPoolDatas[poiPoolIndex];
            // Only a positive cooldown stops this; 0 or idle (-1) goes on to the slot count.
            if (poiPool.Cooldown > 0)
            {
                Log($"index:{poiPoolIndex} has cooldown {poiPool.Cooldown}");
                return;
            }

            //Check if all poi in the pool has been expired
            int slotsInPool = 0;
            // Counts occupied slots tagged with this pool; a freed slot is reset to pool index 0,
            // so empty slots are skipped.
            for (int i = 0; i < m_poiSlots.Length; i++)
            {
                if (m_poiSlots[i].POI != null && m_poiSlots[i].PoolIndex == poiPoolIndex)
                {
                    slotsInPool++;
                }
            }
            Log($"index:{poiPoolIndex} has poi {slotsInPool}");
            if (slotsInPool == 0)
            {
                m_poiPoolDatas[poiPoolIndex].Cooldown = 0;
            }
        }

        private void StartCooldownInPoiPool(int poiPoolIndex)
        {
            // Dispose reports -1 when the POI's slot could not be found, which lands in the error
            // branch.
            if (poiPoolIndex >= 0 && poiPoolIndex < m_poiPoolDatas.Length)
            {
                var poiPool = m_poiPoolDatas[poiPoolIndex];
                var range = Config.PoIPoolConfigs[poiPoolIndex].Cooldown;
                // Drawn from range.Min to range.Max inclusive (int Random.Range excludes its max).
                // Taking the Max keeps a longer cooldown already running; for example, a draw of 3
                // against a remaining 5 keeps 5.
                var cooldown = Mathf.Max(UnityEngine.Random.Range(range.Min, range.Max + 1), poiPool.Cooldown);
                m_poiPoolDatas[poiPoolIndex].Cooldown = cooldown;
                Log($"index:{poiPoolIndex} pool cooldown updated {cooldown}");
            }
            else
            {
                LogError($"index:{poiPoolIndex} Invalid poi pool index");
            }
        }

        /// <summary>
        /// Clears the given bits from both lock masks. It generates no POIs itself and raises no
        /// event.
        /// </summary>
        public void UnlockPOIType(PointOfInterestTypeMask unlockPOIType, MissionTypeMask missionTypeMask)
        {
            Log($"unlocked types ({unlockPOIType.PrintMask()})({missionTypeMask.PrintMask()})");
            m_lockedPOITypes &= ~unlockPOIType;
            m_lockedMissionTypes &= ~missionTypeMask;
        }

        /// <summary>
        /// Check all possible poi and generate the ones with the specified type
        /// </summary>
        public void GeneratePoI(PointOfInterestTypeMask poiTypeMask, MissionTypeMask missionTypeMask)
        {
            Log($"generate poi start ({poiTypeMask.PrintMask()})({missionTypeMask.PrintMask()})");
            // Runs every pool with the given type filter, whatever its cooldown, using the lock
            // masks as they stand now.
            for (var i = 0; i < m_poiPoolDatas.Length; i++)
            {
                var poiPoolConfig = Config.PoIPoolConfigs[i];

                var context = new GeneratePoIContext(Config, m_pois, m_poiSlots, m_lastGenerationWeights, poiPoolConfig, i, m_lockedPOITypes, m_lockedMissionTypes);
                context.SelectiveRun(poiTypeMask, missionTypeMask);
            }
            Log($"generate poi end ({poiTypeMask.PrintMask()})({missionTypeMask.PrintMask()})");
        }

        /// <summary>
        /// Runs every pool regardless of cooldown. The force flag is passed on to
        /// GeneratePoIContext.Run unchanged.
        /// </summary>
        public void GeneratePoIAll(bool force = false)
        {
            for (var i = 0; i < m_poiPoolDatas.Length; i++)
            {
                GeneratePoIs(i, force);
            }
        } 

        private void GeneratePoIs(int poiPoolIndex, bool force)
        {
            Log($"index: {poiPoolIndex} generate poi start {force}");
            var poiPoolConfig = Config.PoIPoolConfigs[poiPoolIndex];

            // A fresh context per call, holding the pool's config, its index and the current lock
            // masks.
            var context = new GeneratePoIContext(Config, m_pois, m_poiSlots, m_lastGenerationWeights, poiPoolConfig, poiPoolIndex, m_lockedPOITypes, m_lockedMissionTypes);
            context.Run(force);
            Log($"index: {poiPoolIndex} generate poi end {force}");
        }

        /// <summary>
        /// The new POI gets no slot. If it is non-static, its later Dispose finds none, reports
        /// pool -1 and logs an error.
        /// </summary>
        public void AddPOI(PointOfInterestConfig pointOfInterestConfig)
        {
            var poiData = PointOfInterestData.Create(pointOfInterestConfig);
            AddPoIImpl(poiData);
        }

        private void AddPoIImpl(PointOfInterestData pointOfInterestData)
        {
            // Added and set up before POI_CREATED is raised, so listeners see it already in Points
            // and initialised.
            m_pois.Add(pointOfInterestData);
            pointOfInterestData.Setup();

            EventBus.Dispatch(WorldMapEvents.POI_CREATED, pointOfInterestData);
        }

        /// <summary>
        /// POI_DESTROYED goes out while the POI is still in the list. For non-static POIs the slot
        /// is found by reference, its pool index is read, and then the slot is reset. Static POIs
        /// report -1. The index must be this POI's position in m_pois, because RemoveAt trusts it.
        /// </summary>
        private void Dispose(PointOfInterestData poi, out int poiPoolIndex, int index)
        {
            EventBus.Dispatch(WorldMapEvents.POI_DESTROYED, poi);
            poiPoolIndex = -1;
            if (!poi.Config.IsStatic)
            {
                var slotIndex = Array.FindIndex(m_poiSlots, x => x.POI == poi);
                if (slotIndex != -1)
                {
                    poiPoolIndex = m_poiSlots[slotIndex].PoolIndex;
                    m_poiSlots[slotIndex] = default;
                }
                else
                {
                    LogError($"Could not free POI slot. {poi}");
                }
            }
            m_pois.RemoveAt(index);
        }
    }
}
