/*
 * Triggering a tutorial shows its pages as a pop-out screen only when the game data setting allows
 * it. The handbook entry is unlocked whether or not the pop-out is shown.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Handbook;
using Oblelin.Game.UI;

namespace Game.Tutorials
{
	public static class TutorialHelper
	{
		public static void TriggerTutorial(TutorialQuestConfig tutorialQuestConfig)
		{
			TriggerTutorial(tutorialQuestConfig.TutorialConfig);
		}

		public static void TriggerTutorial(TutorialConfig tutorialConfig)
		{
			ShowPopOut(tutorialConfig.TutorialPageData);

			// Unlock the tutorial in UI Gallery's Handbook
			HandbookManager.Instance.UnlockHandbookEntry(tutorialConfig.Id, HandbookTypeEnum.Tutorial);
		}

		/// <summary>
		/// Pushes TutorialScreenUI instantly and hands it the pages in the setup callback.
		/// </summary>
		private static void ShowPopOut(IReadOnlyList<TutorialPageData> pages)
		{
			if (!Singleton<GameData>.Instance.ShowPopOutTutorial)
			{
				return;
			}

			UIManager.Instance.Push<TutorialScreenUI>(
				TransitionType.ShowInstant,
				screen => screen.Setup(pages),
				null);
		}
	}
}
