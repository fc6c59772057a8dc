/*
 * Unity asset describing a quest achievement. QuestAchievementType picks whether a whole quest or
 * a single objective must be finished, and the matching QuestConfig or QuestObjectiveConfig names
 * which one. SelfCreate builds QuestAchievementData from it.
 */
namespace Oblelin.Game.Achievements
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "QuestAchievementConfig", menuName = "Oblelin/Config/Achievements/QuestAchievementConfig")]
    public class QuestAchievementConfig : AchievementConfig
    {
        [SerializeField]
        private QuestAchievementType m_questAchievementType;

        [SerializeField]
        private QuestConfig m_questConfig;

        /// <summary>
        /// Read only for the objective type, just as the quest config is read only for the quest
        /// type.
        /// </summary>
        [SerializeField]
        private QuestObjectiveConfig m_questObjectiveConfig;

        public QuestAchievementType QuestAchievementType { get => m_questAchievementType; }

        public QuestConfig GetQuestConfig()
        {
            return m_questConfig;
        }
        public QuestObjectiveConfig GetQuestObjectiveConfig()
        {
            return m_questObjectiveConfig;
        }

        protected override AchievementData SelfCreate(AchievementConfig achievementConfig)
        {
            return new QuestAchievementData(achievementConfig);
        }

    }
}
