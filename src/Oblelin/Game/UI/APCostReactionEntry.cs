/*
 * Floating text for the stamina an action just cost. Setup writes the amount. Before each show,
 * the entry pins its UI anchor to the player's transform, and it clears that target once hidden.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using I2.Loc;
using TMPro;
using UnityEngine;
namespace Oblelin.Game.UI
{
	public class APCostReactionEntry : ReactionEntryBase<uint>
	{
		[SerializeField]
		private TextMeshProUGUI m_costAPText;

		[SerializeField]
		private LocalizedString m_staminaString;

		[SerializeField]
		private float m_displayDuration = 0.5f;

		[SerializeField]
		private UIAnchor m_uIAnchor;

		private const string m_textTemplate = "-{0} {1}";

		public override float DisplayDuration
		{
			get
			{
				return this.m_displayDuration;
			}
		}

		public override void Setup(uint data)
		{
			// A cost of 3 reads as a minus sign, 3, a space, then the stamina label.
			this.m_costAPText.text = string.Format("-{0} {1}", data, this.m_staminaString);
		}

		protected override void OnBeforeShow()
		{
			base.OnBeforeShow();
			this.m_uIAnchor.Target = Singleton<GameData>.Instance.Player.transform;
			this.m_uIAnchor.InitPosition();
			this.m_uIAnchor.Visible = true;
		}

		protected override void OnHidden()
		{
			base.OnHidden();
			this.m_uIAnchor.Target = null;
		}
	}
}
