/*
 * Plain text tip. Setup writes the string unchanged, and display time defaults to one second.
 */
using TMPro;
using UnityEngine;
namespace Oblelin.Game.UI
{
	public class SimpleReactionEntry : ReactionEntryBase<string>
	{
		[SerializeField]
		private TextMeshProUGUI m_tipText;

		[SerializeField]
		private float m_showDuration = 1f;

		public override float DisplayDuration
		{
			get
			{
				return this.m_showDuration;
			}
		}

		public override void Setup(string data)
		{
			this.m_tipText.text = data;
		}
	}
}
