using UnityEngine;

namespace Oblelin.Game.Achievements
{
    /// <summary>
    /// The menu entry lets designers create equipment achievement assets. The chosen type decides
    /// which equipment check runs.
    /// </summary>
    [CreateAssetMenu(fileName = "EquipmentAchievementConfig", menuName = "Oblelin/Config/Achievements/EquipmentAchievementConfig")]
    public class EquipmentAchievementConfig : AchievementConfig
    {
        /// <summary>
        /// Equipment achievement type.
        /// </summary>
        [SerializeField] private EquipmentAchievementType m_equipmentAchievementType;
        public EquipmentAchievementType EquipmentAchievementType => m_equipmentAchievementType;

        /// <summary>
        /// Create the specific type of achievement in the implementation class.
        /// </summary>
        /// <param name="achievementConfig">Achievement config.</param>
        /// <returns>Achievement data.</returns>
        protected override AchievementData SelfCreate(AchievementConfig achievementConfig)
        {
            // The data object receives this config and casts it back to
            // EquipmentAchievementConfig.
            return new EquipmentAchievementData(achievementConfig);
        }
    }
}
