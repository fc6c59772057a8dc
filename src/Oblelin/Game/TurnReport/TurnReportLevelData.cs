/*
 * Serializable per-turn level report: the level and its difference, skill and attribute points
 * gained, the level data, and the non-combat and weapon mastery records.
 */
using System;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;

namespace Oblelin.Game.TurnReport
{
    [Serializable]
    public struct TurnReportLevelData
    {
        public int Level;
        public int LevelDifference;
        public float SkillPointsGained;
        public float AttributePointsGained;
        public BaseLevelData LevelData;
        public NonCombatMastery NonCombatMastery;
        public WeaponMastery WeaponMastery;
    }
}
