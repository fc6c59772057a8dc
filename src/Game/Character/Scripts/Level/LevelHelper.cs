/*
 * Computes how far the character is toward the next level from the summed mastery levels of both
 * mastery kinds.
 */
using Game.Character.Scripts.Mastery;

namespace Game.Character.Scripts.Level
{
    public static class LevelHelper
    {
        public static float GetLevelProgression(NonCombatMastery nonCombatMasteries, WeaponMastery weaponMastery,
            BaseLevelData levelData)
        {
            var currentMasteryPoints = nonCombatMasteries.GetLevelSum() + weaponMastery.GetLevelSum();
            // Takes the remainder over the step size as a fraction: a sum of 7 with MasteryToLevel
            // 3 gives 7 % 3 = 1, then 1 / 3 ≈ 0.33.
            return currentMasteryPoints % levelData.MasteryToLevel / levelData.MasteryToLevel;
        }
    }
}
