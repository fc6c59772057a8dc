/*
 * Level-up popup for a mastery. Setup fills in the icon, name prompt and change value. Before
 * showing, the entry anchors itself to the player if one exists, and it releases the anchor target
 * once hidden.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace Oblelin.Game.UI
{
	public class MasteryReactionEntry : ReactionEntryBase<MasteryNotificationManager.MasteryChangeData>
	{
		[SerializeField]
		private Image m_masteryIcon;

		[SerializeField]
		private float m_displayDuration;

		[SerializeField]
		private TextTarget m_masteryName;

		[SerializeField]
		private TextTarget m_changeValue;

		[SerializeField]
		private UIAnchor m_uIAnchor;

		public override float DisplayDuration
		{
			get
			{
				return this.m_displayDuration;
			}
		}

		public override void Setup(MasteryNotificationManager.MasteryChangeData data)
		{
			this.m_masteryIcon.sprite = data.MasteryInfo.Icon;
			// The change value is cast to int and written with no sign or other text.
			this.m_changeValue.Set(string.Format("{0}", (int)data.ChangeValue));
			this.m_masteryName.Set(data.MasteryInfo.LevelPrompt);
		}

		protected override void OnBeforeShow()
		{
			base.OnBeforeShow();
			GameObject playerObj;
			// With no player, the method returns early and the anchor is left untouched.
			if (!Singleton<GameData>.Instance.TryGetPlayer(out playerObj))
			{
				return;
			}
			this.m_uIAnchor.Target = playerObj.transform;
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
