/*
 * Configures an achievement that requires a set number of attribute points. It builds
 * AttributeAchievementData and reports that number as the max completion count, so the data shows
 * a counter when it is above one.
 */
using UnityEngine;

namespace Oblelin.Game.Achievements {
    [CreateAssetMenu(fileName = "AttributeAchievementConfig", menuName = "Oblelin/Config/Achievements/AttributeAchievementConfig")]
    public class AttributeAchievementConfig : AchievementConfig {
        [SerializeField] private int m_requiredAttributePoints = 10;

        public int RequiredAttributePoints => m_requiredAttributePoints;

        protected override AchievementData SelfCreate(AchievementConfig achievementConfig) {
            return new AttributeAchievementData(achievementConfig);
        }

        public override int MaxCompletionCount() {
            return m_requiredAttributePoints;
        }
    }
}
