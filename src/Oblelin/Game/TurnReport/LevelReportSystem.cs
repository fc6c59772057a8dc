/*
 * Builds the player's progression report for one day. When the day is finalized, it reads the
 * player entity's level data and masteries. It works out the levels gained since the previous
 * report and the attribute and skill points those levels give. It then stores new level and
 * mastery instances built from the player's objects.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Collections;
using Unity.Entities;
using Oblelin.Game.Visitor;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Game.Character.Scripts.Level;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Game.Character.Scripts.Mastery;
using Game.Harvesting.Scripts;
using Oblelin.Game.Phase;

namespace Oblelin.Game.TurnReport
{
    public class LevelReportSystem : ReportProvider<TurnReportLevelData>
    {
        public override TurnReportLevelData GetDefaultData()
        {
            // Defaults start at level 1 with level and mastery data built from the player
            // configuration. With no history, the first day's difference is therefore measured
            // from level 1.
            return new TurnReportLevelData()
            {
                Level = 1,
                LevelDifference = 0,

                AttributePointsGained = 0,
                SkillPointsGained = 0,

                LevelData = new BaseLevelData(SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig.PlayerConfig.LevelDataConfig.LevelData),
                NonCombatMastery = new NonCombatMastery(SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig.PlayerConfig.NonCombatMasteryConfig.NonCombatMastery),
                WeaponMastery = new WeaponMastery(SingletonScriptableObject<GameConfiguration>.Instance.PlayerConfig.PlayerConfig.WeaponMasteryConfig.WeaponMastery),
            };
        }

        protected override void OnDisposed()
        {   

        }

        protected override void OnFinalize()
        {
            // Reads the level object attached to the player entity held by GameData.
            var levelData = ECS.GetObject<BaseLevelData>(Singleton<GameData>.Instance.PlayerEntity);
            var previousLevel = Previous.Level;
            // For example, going from level 3 to level 5 gives 2. With 3 attribute points per
            // level, that makes AttributePointsGained 6.
            var levelDifference = levelData.Level - previousLevel;

            m_current.Level = levelData.Level;
            m_current.LevelDifference = levelDifference;

            // Uses the per-level rates from the current level data for every level gained.
            m_current.AttributePointsGained = levelDifference * levelData.AttributePointsPerLevel;
            m_current.SkillPointsGained = levelDifference * levelData.SkillPointsPerLevel;

            // New instances are built from the player's objects instead of storing the player's
            // own objects in the report.
            m_current.LevelData = new BaseLevelData(levelData);
            m_current.NonCombatMastery = new NonCombatMastery(ECS.GetObject<NonCombatMastery>(Singleton<GameData>.Instance.PlayerEntity));
            m_current.WeaponMastery = new WeaponMastery(ECS.GetObject<WeaponMastery>(Singleton<GameData>.Instance.PlayerEntity));
        }

        protected override void OnInitialize()
        {
        }
    }
}
