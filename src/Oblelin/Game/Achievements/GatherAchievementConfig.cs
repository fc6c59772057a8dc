using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.Achievements
{
    /// <summary>
    /// The menu entry lets designers create gather achievement assets. RequiredAmount is compared
    /// against a running total.
    /// </summary>
    [CreateAssetMenu(fileName = "GatherAchievementConfig", menuName = "Oblelin/Config/Achievements/GatherAchievementConfig")]
    public class GatherAchievementConfig : AchievementConfig
    {
        /// <summary>
        /// Gather achievement type.
        /// </summary>
        [SerializeField] private GatherAchievementType m_gatherAchievementType;
        public GatherAchievementType GatherAchievementType => m_gatherAchievementType;

        /// <summary>
        /// Required amount.
        /// </summary>
        [SerializeField] private int m_requiredAmount = 1;
        /// <summary>
        /// It defaults to 1, so one gathered unit completes the achievement unless the asset sets
        /// more. A value of 0 or less completes it on the first check.
        /// </summary>
        public int RequiredAmount => m_requiredAmount;

        /// <summary>
        /// Create the specific type of achievement in the implementation class.
        /// </summary>
        /// <param name="achievementConfig">Achievement config.</param>
        /// <returns>Achievement data.</returns>
        protected override AchievementData SelfCreate(AchievementConfig achievementConfig)
        {
            // The data object casts this config back to GatherAchievementConfig.
            return new GatherAchievementData(achievementConfig);
        }
    }
}
