/*
 * Quest data for tutorial quests. On completion it completes the quest with its next quest, runs
 * the completion actions and then triggers the linked tutorial.
 */
using JetBrains.Annotations;

namespace Game.Tutorials
{
	public class TutorialQuestData : QuestData
	{
		private readonly TutorialQuestConfig m_tutorialQuestConfig;

		public TutorialQuestData(QuestConfig questConfig) : base(questConfig)
		{
			// The cast throws if the config is not a TutorialQuestConfig.
			m_tutorialQuestConfig = (TutorialQuestConfig)questConfig;
		}

		// Override methods

        protected override void OnQuestCompleted()
        {
            QuestManager.Instance.CompleteQuest(this, m_tutorialQuestConfig.NextQuest);
			ExecuteQuestCompletedActions();

			// Trigger tutorial
			TutorialHelper.TriggerTutorial(m_tutorialQuestConfig);
        }
    }
}
