using UnityEngine;

namespace Oblelin.Game.Achievements
{
    /// <summary>
    /// The menu entry lets designers create handbook achievement assets. The chosen type is read by
    /// the data class.
    /// </summary>
    [CreateAssetMenu(fileName = "HandbookAchievementConfig", menuName = "Oblelin/Config/Achievements/HandbookAchievementConfig")]
    public class HandbookAchievementConfig : AchievementConfig
    {
        /// <summary>
        /// Handbook achievement type.
        /// </summary>
        [SerializeField] private HandbookAchievementType m_handbookAchievementType;
        public HandbookAchievementType HandbookAchievementType => m_handbookAchievementType;

        /// <summary>
        /// Create the specific type of achievement in the implementation class.
        /// </summary>
        /// <param name="achievementConfig">Achievement config.</param>
        /// <returns>Achievement data.</returns>
        protected override AchievementData SelfCreate(AchievementConfig achievementConfig)
        {
            // The data object receives this config and casts it back to its own config type.
            return new HandbookAchievementData(achievementConfig);
        }
    }
}
