/*
 * Editor-created asset that configures a level-based achievement and builds its
 * LevelAchievementData.
 */
using UnityEngine;

namespace Oblelin.Game.Achievements
{
    [CreateAssetMenu(fileName = "LevelAchievementConfig", menuName = "Oblelin/Config/Achievements/LevelAchievementConfig")]
    public class LevelAchievementConfig : AchievementConfig
    {
        /// <summary>
        /// Set in the serialized asset and exposed read-only through the properties below.
        /// </summary>
        [SerializeField]
        private LevelAchievementType m_levelAchievementType;
        [SerializeField]
        private global::Game.Combat.Scripts.Weapons_New.Weapons.WeaponType m_combatMasteryType;
        [SerializeField]
        private global::Game.Character.Scripts.Mastery.NonCombatMasteryType m_nonCombatMasteryType;
        /// <summary>
        /// Target level, defaulting to 1; MaxCompletionCount returns it, so it is also the
        /// completion maximum.
        /// </summary>
        [SerializeField]
        private int m_level = 1;

        public LevelAchievementType LevelAchievementType { get => m_levelAchievementType;}
        public global::Game.Combat.Scripts.Weapons_New.Weapons.WeaponType CombatMasteryType { get => m_combatMasteryType;}
        public global::Game.Character.Scripts.Mastery.NonCombatMasteryType NonCombatMasteryType { get => m_nonCombatMasteryType;}
        public int Level { get => m_level;}
        
        /// <summary>
        /// Factory override that passes the config unchanged to LevelAchievementData.
        /// </summary>
        protected override AchievementData SelfCreate(AchievementConfig achievementConfig)
        {
            return new LevelAchievementData(achievementConfig);
        }
        
        public override int MaxCompletionCount()
        {
            return m_level;
        }
    }
}
