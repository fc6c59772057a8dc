/*
 * Asset config for combat and mission achievements: the type selects which condition
 * CombatAchievementData checks, and each of the other fields is a threshold used by one type.
 * MaxCompletionCount picks the threshold that matches the type, so progress is measured against
 * the right value.
 */
using UnityEngine;

using Oblelin.Game.Combat.Missions;
using Game.CrewExpedition;

namespace Oblelin.Game.Achievements
{
    [CreateAssetMenu(fileName = "CombatAchievementConfig", menuName = "Oblelin/Config/Achievements/CombatAchievementConfig")]
    public class CombatAchievementConfig : AchievementConfig
    {
        public CombatAchievementType CombatAchievementType => m_combatAchievementType;
        /// <summary>
        /// Used by the MissionTime type as an upper limit on mission duration, in the units of
        /// MissionData.Duration.
        /// </summary>
        public float RequiredMissionTime => m_requiredMissionTime;

        public int RequiredLootBoxesOpened => m_requiredLootBoxesOpened;
        
        public int RequiredLootObjectsCollected => m_requiredLootObjectsCollected;
        public int RequiredSecretSparklesCollected => m_requiredSecretSparklesCollected;

        [SerializeField]
        private CombatAchievementType m_combatAchievementType;

        [SerializeField]
        private float m_requiredMissionTime;

        [SerializeField] private int m_requiredLootBoxesOpened;
        
        [SerializeField] private int m_requiredLootObjectsCollected;
        
        [SerializeField] private int m_requiredSecretSparklesCollected;

        protected override AchievementData SelfCreate(AchievementConfig achievementConfig)
        {
            return new CombatAchievementData(achievementConfig);
        }

        /// <summary>
        /// Counted types return their own threshold; all other types fall back to the base class
        /// value.
        /// </summary>
        public override int MaxCompletionCount()
        {
            switch (m_combatAchievementType)
            {
                case CombatAchievementType.MissionTime:
                    // The cast drops the fractional part, for example 90.7 becomes 90.
                    return (int)m_requiredMissionTime;
                    
                case CombatAchievementType.LootBoxesOpened:
                    return m_requiredLootBoxesOpened;
                
                case CombatAchievementType.LootObjectsCollected:
                    return m_requiredLootObjectsCollected;
                
                case CombatAchievementType.SecretSparklesCollected:
                    return m_requiredSecretSparklesCollected;
                
                default:
                    return base.MaxCompletionCount();
            }
        }
    }
}
