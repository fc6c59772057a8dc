/*
 * Runtime state of a quest objective completed by a game event. The constructor subscribes to the
 * event matching the config's type, and the first such event completes the objective. The listener
 * is removed on completion, or on destruction while not completed, so it is removed once either
 * way. Only PlayerSpawned is handled.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;

namespace Game.Tutorials
{
	public class GameEventQuestObjectiveData : QuestObjectiveData
	{
		private readonly GameEventQuestObjectiveConfig m_eventQuestObjectiveConfig;

		public GameEventQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
		{
			// The cast throws if the config is another type; the same reference also fills the
			// base class field.
			m_questObjectiveConfig = m_eventQuestObjectiveConfig = (GameEventQuestObjectiveConfig)questObjectiveConfig;

			// Other event types register no listener, so such an objective is not completed by
			// this class.
			switch (m_eventQuestObjectiveConfig.GameEventType)
			{
				case GameEventType.PlayerSpawned:
					EventBus.AddListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, PlayerSpawned);
					break;
			}
		}

		public override void DestroyQuestObjectiveData()
		{
			// Skipped once completed, because OnQuestObjectiveCompleted has already removed the
			// listener.
			if (QuestObjectiveStatus != QuestObjectiveStatus.Completed)
			{
				switch (m_eventQuestObjectiveConfig.GameEventType)
				{
					case GameEventType.PlayerSpawned:
						EventBus.RemoveListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, PlayerSpawned);
						break;
				}
			}
		}


		// Override methods

		protected override void OnQuestObjectiveCompleted()
		{
			base.OnQuestObjectiveCompleted();

			switch (m_eventQuestObjectiveConfig.GameEventType)
			{
				case GameEventType.PlayerSpawned:
					EventBus.RemoveListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, PlayerSpawned);
					break;
			}
		}


		// Event methods

		private void PlayerSpawned()
		{
			CompleteQuestObjective();
		}
	}
}
