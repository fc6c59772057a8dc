/*
 * Passes the tutorial config of a handbook entry to the tutorial panel; entries holding any other
 * data leave the panel as it was.
 */
using System.Threading;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
	public class HandbookTutorialDetailView : ViewUI<HandbookItemData>
	{
		[SerializeField] private TutorialPanelUI m_tutorialPanelUI;

		protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
		{
			if (Data.ItemData is global::Game.Tutorials.TutorialConfig tutorial)
			{
				m_tutorialPanelUI.Setup(tutorial);
			}
		}
	}
}
