/*
 * Asset config for boss achievements: the type picks the win condition checked by
 * BossAchievementData, and the objective config identifies which mission objective must be
 * completed for the check to apply.
 */
using UnityEngine;
using Oblelin.Game.Combat;
using Oblelin.Game.Combat.Missions;

namespace Oblelin.Game.Achievements
{
    [CreateAssetMenu(fileName = "BossAchievementConfig", menuName = "Oblelin/Config/Achievements/BossAchievementConfig")]
    public class BossAchievementConfig : AchievementConfig
    {
        public BossAchievementType BossAchievementType => m_bossAchievementType;
        public MissionObjectiveConfig MissionObjectiveConfig => m_missionObjectiveConfig;
        
        [SerializeField]
        private BossAchievementType m_bossAchievementType;

        /// <summary>
        /// Its Id is compared with the objective in each OBJECTIVE_OVER event, so an achievement
        /// without an assigned objective config cannot match one.
        /// </summary>
        [SerializeField]
        private MissionObjectiveConfig m_missionObjectiveConfig;

        protected override AchievementData SelfCreate(AchievementConfig achievementConfig)
        {
            return new BossAchievementData(achievementConfig);
        }
    }
}
