/*
 * Quest objective config naming the game event that completes it; SelfCreate builds the matching
 * runtime objective data from this config.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Game.Tutorials
{
	[CreateAssetMenu(fileName = "GameEventQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/GameEventQuestObjectiveConfig")]
	public class GameEventQuestObjectiveConfig : QuestObjectiveConfig
	{
		/// <summary>
		/// Read by GameEventQuestObjectiveData to choose which event to listen for.
		/// </summary>
		[SerializeField] private GameEventType m_gameEventType = default;


		[PublicAPI]
		public GameEventType GameEventType
		{
			get => m_gameEventType;
		}


		// Override methods

		protected override QuestObjectiveData SelfCreate
			(QuestObjectiveConfig questObjectiveConfig) =>
			new GameEventQuestObjectiveData(questObjectiveConfig);
	}
}
