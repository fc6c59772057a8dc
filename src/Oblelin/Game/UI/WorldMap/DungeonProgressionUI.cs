/*
 * Fills two bars for dungeon progress: the levels done, and the levels done plus the next one.
 */
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI.WorldMap
{
	public class DungeonProgressionUI : UIWidget
	{
		[SerializeField]
		private Image m_finished;
		[SerializeField]
		private Image m_next;

		public void Setup(int progress, int total)
		{
			// Example: progress 2 of total 5 fills 0.4 finished and 0.6 next; the next bar is
			// clamped so it never passes 1.
			m_finished.fillAmount = (float) progress / (float) total;
			m_next.fillAmount = Mathf.Clamp01((progress + 1f) / total);
		}
	}
}
