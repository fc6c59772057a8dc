/*
 * Captures and restores the game-wide data held by singleton managers, as a save entry marked
 * obsolete and stored under one node. PreSerialize fills the save object from each manager and
 * Serialize writes it. Deserialize reads it back, and PostDeserialize then feeds each manager,
 * loads the saved zone and sets the game state, taking one of two paths by the save's version.
 * Both paths fall back to the basecamp zone when no zone id was stored.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.WorldMap;
using Oblelin.Game.Phase;
using System.Threading.Tasks;
using Oblelin.Engine.Events;
using UnityEngine;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using System;
using Oblelin.Game.Achievements;
using Oblelin.Game.Equipment;
using Oblelin.Game.Handbook;
using Oblelin.Game.Storage;
using Oblelin.Game.TurnReport;
using Oblelin.Game.UI.Reddot;
using Unity.Properties;

namespace Oblelin.Game.SaveLoad
{
    [GeneratePropertyBag]
    [Obsolete("Use GameDataEntrySerializer")]
    public class GameDataEntry : ISaveEntry
    {
        /// <summary>
        /// PreSerialize stamps this into the save; PostDeserialize treats 0 as the older layout and
        /// anything from 1 up as the current one.
        /// </summary>
        private const int CURRENT_VERSION = 1;
        private const string WRITER_NODE_NAME = "data";

        private GameSave m_save;

        public string Name => "Game";
        public GameSave Save => m_save;

        public void Deserialize(IDataReader reader)
        {
            reader.Read(ref m_save, WRITER_NODE_NAME);
        }

        public async Task PostDeserialize()
        {
            Singleton<PromotionManager>.Instance.LoadData(m_save.PromotionManager);
            Singleton<StoryManager>.Instance.LoadData(m_save.StoryManager);
            Singleton<WorldMapData>.Instance.Load(m_save.WorldMap);
            Singleton<InventorySystem>.Instance.LoadData(m_save.InventorySystem);
            Singleton<EquipmentAssignSystem>.Instance.ForceRefresh();
            Singleton<TurnReportManager>.Instance.Load(m_save.TurnReportData);
            Singleton<QuestManager>.Instance.Clear();
            Singleton<QuestManager>.Instance.LoadData(m_save.QuestManager);
            
            // Version 0 saves restore the stored game state as it was saved; later saves ignore it
            // and always switch to Normal.
            if (m_save.Version == 0)
            {
                Zone savedZone = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<Zone>(
                    m_save.CurrentZoneId == ConfigId.Empty
                        ? SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone
                        : m_save.CurrentZoneId);

                await Singleton<ZoneManager>.Instance.LoadZone(savedZone);
                MonoSingleton<GameStateManager>.Instance.SwitchState(m_save.GameState);
            }
            else if (m_save.Version >= 1)
            {
                // When the metadata marks the save as made before the next day, the day is
                // advanced before the zone loads and the after-next-day event is sent once it has
                // loaded. Each of those steps catches and logs its own exception, so a failure
                // there doesn't stop the load.
                bool isBeforeTheNextDay = Singleton<SaveManager>.Instance.CurrentSavefile.Meta.IsBeforeNextDay;
                if (isBeforeTheNextDay)
                {
                    try
                    {
                        ECS.GetExistingSystem<DaySystem>().NextDay();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                
                ConfigId resultingZone = m_save.CurrentZoneId == ConfigId.Empty
                    ? SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone
                    : m_save.CurrentZoneId;

                Zone zone = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<Zone>(resultingZone);
                // Only the basecamp gets explicit player spawn parameters; other zones load with
                // null parameters.
                ZoneLoadingParameters parameters = resultingZone == SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone ? new ZoneLoadingParameters(new PlayerSpawnParameter(-1, true)) : null;
                await Singleton<ZoneManager>.Instance.LoadZone(zone, parameters);
                GameState resultingGameState = GameState.Normal;
                MonoSingleton<GameStateManager>.Instance.SwitchState(resultingGameState);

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
            }
            
            // Runs on both version paths after the zone has loaded; GetSingletonEntity throws
            // unless exactly one entity has the current-zone component.
            ForceRecalculateHQConnection();
            ReddotSaveManager.Load(m_save.ReddotManager);
            Singleton<AchievementManager>.Instance.LoadData(m_save.AchievementManager);
            Singleton<HandbookManager>.Instance.LoadData(m_save.HandbookManager);
        }
        
        public void PreSerialize()
        {
            m_save.Version = CURRENT_VERSION;
            m_save.ReddotManager = ReddotSaveManager.Save();
            m_save.InventorySystem = Singleton<InventorySystem>.Instance.SaveData();
            // Whenever the basecamp is unlocked, the basecamp id is saved instead of the zone the
            // player is in, so such saves always reload into the basecamp.
            m_save.CurrentZoneId = Singleton<GameData>.Instance.BaseCampUnlocked
                ? SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone
                : Singleton<ZoneManager>.Instance.CurrentZone.Id;
            m_save.QuestManager = Singleton<QuestManager>.Instance.SaveData();
            m_save.StoryManager = Singleton<StoryManager>.Instance.SaveData();
            m_save.PromotionManager = Singleton<PromotionManager>.Instance.SaveData();
            m_save.AchievementManager = Singleton<AchievementManager>.Instance.SaveData();
            m_save.HandbookManager = Singleton<HandbookManager>.Instance.SaveData();
            // Written on every save, but read back only on the version 0 path.
            m_save.GameState = MonoSingleton<GameStateManager>.Instance.CurrentGameState;
            m_save.WorldMap = Singleton<WorldMapData>.Instance.Save();
            m_save.TurnReportData = Singleton<TurnReportManager>.Instance.Save();
        }

        private void ForceRecalculateHQConnection()
        {
            var currentZoneQuery = ECS.CreateReadOnlyQuery<CurrentZoneComponent>();
            var zoneEntity = currentZoneQuery.GetSingletonEntity();
            
            // Only a request component is added here; no rebuild happens in this method.
            ECS.Add<BaseCamp.RequestHQConnectionRebuildComponent>(zoneEntity);
            currentZoneQuery.Dispose();
        }

        public void Serialize(IDataWriter writer)
        {
            writer.Write(m_save, WRITER_NODE_NAME);
        }
    }
}
