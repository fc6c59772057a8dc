/*
 * Quest config linking a quest to the tutorial triggered when the quest completes.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Game.Tutorials
{
	[CreateAssetMenu(fileName = "TutorialQuestConfig", menuName = "Oblelin/Config/Quests/TutorialQuestConfig")]
	public class TutorialQuestConfig : QuestConfig
	{
	    [SerializeField] private TutorialConfig m_tutorialConfig = default;


	    [PublicAPI]
		public TutorialConfig TutorialConfig
		{
			get => m_tutorialConfig;
		}
	}
}
