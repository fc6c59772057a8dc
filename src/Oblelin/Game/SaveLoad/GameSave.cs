/*
 * Root save record: a version, inventory storages, current zone and mission point ids, and the
 * saved state of each manager, such as quests, story, world map, promotion, reddots, turn report,
 * achievements and handbook.
 */
using Oblelin.Engine.Database;
using Unity.Serialization.Json;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    public struct GameSave
    {
        public int Version;

        public Oblelin.Game.Storage.InventorySystemSave InventorySystem;

        public ConfigId CurrentZoneId;
        public ConfigId CurrentMissionPoiId;

        public QuestManagerSave QuestManager;
        public StoryManagerSave StoryManager;
        public Game.WorldMap.WorldMapDataSave WorldMap;
        public PromotionManagerSave PromotionManager;

        public Game.UI.Reddot.ReddotSaveData ReddotManager;

        public Game.TurnReport.TurnReportData TurnReportData;

        public GameState GameState;

        public Game.Achievements.AchievementManagerSave AchievementManager;

        public Game.Handbook.HandbookManagerSave HandbookManager;
    }
}
