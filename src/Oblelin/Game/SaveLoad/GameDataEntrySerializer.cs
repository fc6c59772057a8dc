/*
 * Saves and restores the main game state under the "save" entry. CollectData pulls data from the
 * singleton managers into a GameSave struct, and Serialize writes that struct as JSON. On load,
 * Deserialize fills either the struct or a legacy GameDataEntry, depending on the current
 * savefile's meta version. RestoreData must run after Deserialize: it checks the same meta version
 * to choose a path, then pushes the data back into the managers and loads the zone.
 */
using System;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Achievements;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Equipment;
using Oblelin.Game.Handbook;
using Oblelin.Game.Phase;
using Oblelin.Game.Storage;
using Oblelin.Game.TurnReport;
using Oblelin.Game.UI.Reddot;
using Oblelin.Game.WorldMap;
using Game.Character.Scripts;
using Game.Character.Scripts.Level;
using Game.Combat.Missions;
using Unity.Collections;
using Unity.Entities;
using Unity.Serialization.Json;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Oblelin.Game.SaveLoad
{
    /// <summary>
    /// Serializer for the files "save"
    /// </summary>
    internal class GameDataEntrySerializer : ISaveFileEntrySerializer
    {
        /// <summary>
        /// Written into m_data.Version on every collect. RestoreDataImpl takes the older zone path
        /// for 0 and the mission and next-day path for 1 or higher.
        /// </summary>
        private const int GAME_DATA_STRUCTURE_VERSION = 1;
        private GameSave m_data;
        /// <summary>
        /// Only set when the meta version is 0, and only read by RestoreData on that same path.
        /// </summary>
        private GameDataEntry m_gameDataEntry;

#pragma warning disable RCS1213
        [RuntimeInitializeOnLoadMethod]
        private static void Setup()
        {
            // Registers a prototype under the "save" name; SaveFileStructure hands out cleared
            // copies of it.
            SaveFileStructure.Add(SaveFileStructure.GAME_DATA_ENTRY_NAME, new GameDataEntrySerializer());
        }
#pragma warning restore RCS1213

        public object Value => m_data;

        byte[] ISaveFileEntrySerializer.Serialize()
        {
            // Starts the JSON writer at 4096 bytes instead of the 512 default used for the smaller
            // meta entry.
            return SaveFileStructure.Serialize(m_data, 4096);
        }

        // Collect the data from all the different systems
        void ISaveFileEntrySerializer.CollectData()
        {
            m_data.Version = GAME_DATA_STRUCTURE_VERSION;
            m_data.ReddotManager = ReddotSaveManager.Save();
            m_data.InventorySystem = Singleton<InventorySystem>.Instance.SaveData();
            // Once the base camp is unlocked, the base camp zone is saved whatever zone is
            // current.
            m_data.CurrentZoneId = Singleton<GameData>.Instance.BaseCampUnlocked
                ? SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone
                : Singleton<ZoneManager>.Instance.CurrentZone.Id;
            m_data.QuestManager = Singleton<QuestManager>.Instance.SaveData();
            m_data.StoryManager = Singleton<StoryManager>.Instance.SaveData();
            m_data.PromotionManager = Singleton<PromotionManager>.Instance.SaveData();
            m_data.AchievementManager = Singleton<AchievementManager>.Instance.SaveData();
            m_data.HandbookManager = Singleton<HandbookManager>.Instance.SaveData();
            m_data.GameState = MonoSingleton<GameStateManager>.Instance.CurrentGameState;
            m_data.WorldMap = Singleton<WorldMapData>.Instance.Save();
            m_data.TurnReportData = Singleton<TurnReportManager>.Instance.Save();
        }

        void ISaveFileEntrySerializer.Deserialize(byte[] bytes)
        {
            // Meta version 0 marks the legacy layout. The bytes are read as a generic JSON object
            // and given to GameDataEntry instead of the GameSave struct.
            if (Singleton<SaveManager>.Instance.CurrentSavefile.Meta.Version == 0)
            {
                var config = SerializedObjectReaderConfiguration.Default;
                config.UseReadAsync = false;
                using var stream = new System.IO.MemoryStream(bytes);
                using var reader = new SerializedObjectReader(stream, config);
                var obj = reader.ReadObject();

                var jsonParams = SavefileJsonSerialization.Params;
                var creators = SavefileJsonSerialization.Creators;
                var overrides = SavefileJsonSerialization.Overrides;
                var deserializer = new DirectDataReader(obj, jsonParams, creators, overrides);

                m_gameDataEntry = new GameDataEntry();
                // Only the child object named by the entry's Name goes to the entry's own reader,
                // which is built from the parent reader.
                var gameDataInfo = deserializer.GetChild(m_gameDataEntry.Name);
                var gameDataDeserializer = new DirectDataReader(gameDataInfo, deserializer);
                m_gameDataEntry.Deserialize(gameDataDeserializer);
            }
            else
            {
                SaveFileStructure.Deserialize(bytes, out m_data);
            }
        }

        private void ForceRecalculateHQConnection()
        {
            var playerQuery = ECS.CreateReadOnlyQuery<CurrentZoneComponent>();
            // Adds a rebuild request to the entity found by the CurrentZoneComponent query. The
            // query is disposed right after.
            ECS.Add<RequestHQConnectionRebuildComponent>(playerQuery.GetSingletonEntity());
            playerQuery.Dispose();
        }

        // Post-load, use the data from deserializing to restore the game state
        async Task ISaveFileEntrySerializer.RestoreData()
        {
            // Same version check as in Deserialize, so a legacy load restores through
            // GameDataEntry.PostDeserialize.
            if (Singleton<SaveManager>.Instance.CurrentSavefile.Meta.Version == 0)
            {
                await m_gameDataEntry.PostDeserialize();
            }
            else
            {
                await RestoreDataImpl();
            }
        }

        private async Task RestoreDataImpl()
        {
            // Load data
            Singleton<PromotionManager>.Instance.LoadData(m_data.PromotionManager);
            Singleton<StoryManager>.Instance.LoadData(m_data.StoryManager);
            Singleton<WorldMapData>.Instance.Load(m_data.WorldMap);
            Singleton<InventorySystem>.Instance.LoadData(m_data.InventorySystem);
            Singleton<EquipmentAssignSystem>.Instance.ForceRefresh();
            Singleton<TurnReportManager>.Instance.Load(m_data.TurnReportData);
            // Quests are cleared before loading so no quest state from the running session stays
            // mixed in.
            Singleton<QuestManager>.Instance.Clear();
            Singleton<QuestManager>.Instance.LoadData(m_data.QuestManager);

            // Load zone by version
            if (m_data.Version == 0)
            {
                // An empty CurrentZoneId falls back to the configured base camp zone. The version
                // 1 branch uses the same fallback.
                var zone = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<Zone>(
                    m_data.CurrentZoneId == ConfigId.Empty
                        ? SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone
                        : m_data.CurrentZoneId);

                await Singleton<ZoneManager>.Instance.LoadZone(zone);

                MonoSingleton<GameStateManager>.Instance.SwitchState(m_data.GameState);
            }
            else if (m_data.Version >= 1)
            {
                // A non-empty mission PoI id means the save was made inside a mission. It decides
                // both the next-day handling and which zone loads.
                var loadInMission = m_data.CurrentMissionPoiId != ConfigId.Empty;
                // The day advances only for saves flagged IsBeforeNextDay that are outside a
                // mission; a mission save ignores the flag.
                var isBeforeTheNextDay =
                    !loadInMission && Singleton<SaveManager>.Instance.CurrentSavefile.Meta.IsBeforeNextDay;

                if (isBeforeTheNextDay)
                {
                    // An exception from NextDay is logged and loading carries on to the zone load.
                    try
                    {
                        ECS.GetExistingSystem<DaySystem>().NextDay();
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }

                var zoneId = m_data.CurrentZoneId == ConfigId.Empty
                    ? SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone
                    : m_data.CurrentZoneId;

                Zone zone;
                ZoneLoadingParameters parameters = null;
                if (loadInMission)
                {
                    // A mission load resets that mission's stored data and sets its PoI type from
                    // a newly created PoI. It then loads the mission's own zone with mission
                    // parameters, so the saved zone id is not used.
                    var missionPoI =
                        SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<MissionPoIConfig>(
                            m_data.CurrentMissionPoiId);
                    var poi = PointOfInterestData.Create(missionPoI);
                    var missionData = Singleton<GameData>.Instance.MissionState.GetMissionData(missionPoI.Mission);
                    missionData.Reset();
                    missionData.PoIType = poi.Config.Type;

                    zone = missionPoI.Mission.Zone;
                    parameters = new ZoneLoadingParameters(new MissionZoneParameter()
                    {
                        Config = missionPoI.Mission,
                        PoI = poi
                    });
                }
                else
                {
                    zone = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<Zone>(zoneId);
                    // Only the base camp gets spawn parameters; any other zone loads with null
                    // parameters.
                    if (zoneId == SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone)
                    {
                        parameters = new ZoneLoadingParameters(new PlayerSpawnParameter(-1, true));
                    }
                }

                await Singleton<ZoneManager>.Instance.LoadZone(zone, parameters);

                // After a mission load the game state is not switched and the HQ connection is not
                // rebuilt.
                if (!loadInMission)
                {
                    var state = GameState.Normal;
                    MonoSingleton<GameStateManager>.Instance.SwitchState(state);

                    // AFTER_NEXT_DAY is dispatched only after the zone has loaded and the state is
                    // Normal, following the earlier NextDay call. A failure is logged, not
                    // rethrown.
                    if (isBeforeTheNextDay)
                    {
                        try
                        {
                            EventBus.Dispatch(PhaseEvents.AFTER_NEXT_DAY);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }

                    ForceRecalculateHQConnection();
                }
            }
            
            // Load other stuff
            ReddotSaveManager.Load(m_data.ReddotManager);
            // Achievements and the handbook load on every version path, after any zone load has
            // finished.
            Singleton<AchievementManager>.Instance.LoadData(m_data.AchievementManager);
            Singleton<HandbookManager>.Instance.LoadData(m_data.HandbookManager);
        }

        public void Clear()
        {
            // Resets to an empty struct. SaveFileSerializers.Copy calls this on each new copy.
            m_data = default;
        }

        public ISaveFileEntrySerializer Copy() => new GameDataEntrySerializer();
    }
}
