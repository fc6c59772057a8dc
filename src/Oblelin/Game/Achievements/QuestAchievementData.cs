/*
 * Completes an achievement when a particular quest or quest objective, set in
 * QuestAchievementConfig, is finished. Depending on QuestAchievementType, the constructor listens
 * to either QUEST_COMPLETED or QUESTOBJECTIVE_COMPLETED. Each handler compares the completed
 * config's Id with the configured one. RetroactiveCompletionCheck asks QuestManager whether the
 * same quest or objective is already completed, so no event is needed.
 */
namespace Oblelin.Game.Achievements
{
    using Oblelin.Engine;
    using Oblelin.Engine.Events;
    using Oblelin.Game.Quest;

    public class QuestAchievementData : AchievementData
    {
        private QuestAchievementConfig m_questAchievementConfig;

        public QuestAchievementData(AchievementConfig achievementConfig)
        {
            // Both fields must be set before RegisterEvents, whose switch reads the quest type.
            m_achievementConfig = m_questAchievementConfig = (QuestAchievementConfig)achievementConfig;
            RegisterEvents();
        }

        /// <summary>
        /// Only one of the two events is subscribed. A type outside these two cases adds nothing
        /// beyond the base listeners.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            switch (m_questAchievementConfig.QuestAchievementType)
            {
                case QuestAchievementType.QuestAchievement:
                    EventBus.AddListener<QuestData>(QuestEvents.QUEST_COMPLETED, OnQuestCompleted);
                    break;
                case QuestAchievementType.QuestObjectiveAchievement:
                    EventBus.AddListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_COMPLETED, OnQuestObjectiveCompleted);
                    break;
            }
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            switch (m_questAchievementConfig.QuestAchievementType)
            {
                case QuestAchievementType.QuestAchievement:
                    EventBus.RemoveListener<QuestData>(QuestEvents.QUEST_COMPLETED, OnQuestCompleted);
                    break;
                case QuestAchievementType.QuestObjectiveAchievement:
                    EventBus.RemoveListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_COMPLETED, OnQuestObjectiveCompleted);
                    break;
            }
        }

        private void OnQuestCompleted(QuestData questData)
        {
            // Matching is by Id rather than by object, so any quest config carrying the same Id
            // completes the achievement.
            if (questData.QuestConfig.Id == m_questAchievementConfig.GetQuestConfig().Id)
            {
                CompleteAchievement();
            }
        }

        private void OnQuestObjectiveCompleted(QuestObjectiveData questObjectiveData)
        {
            if (questObjectiveData.QuestObjectiveConfig.Id == m_questAchievementConfig.GetQuestObjectiveConfig().Id)
            {
                CompleteAchievement();
            }
        }

        /// <summary>
        /// Uses the same type switch as the listeners, but queries QuestManager's record of
        /// completed quests and objectives instead of waiting for an event.
        /// </summary>
        public override void RetroactiveCompletionCheck()
        {
            switch (m_questAchievementConfig.QuestAchievementType)
            {
                case QuestAchievementType.QuestAchievement:
                    {
                        if (QuestManager.Instance.HasCompletedQuest(m_questAchievementConfig.GetQuestConfig()))
                        {
                            CompleteAchievement();
                        }
                        break;
                    }
                case QuestAchievementType.QuestObjectiveAchievement:
                    {
                        if (QuestManager.Instance.HasCompletedQuestObjective(m_questAchievementConfig.GetQuestObjectiveConfig()))
                        {
                            CompleteAchievement();
                        }
                        break;
                    }
            }
        }
    }
}
