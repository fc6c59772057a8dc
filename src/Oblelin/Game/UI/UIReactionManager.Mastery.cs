using System;
using System.Threading;
using Oblelin.Engine;
using Oblelin.Engine.UI;
namespace Oblelin.Game.UI
{
	public partial class UIReactionManager
	{
		/// <summary>
		/// One mastery popup is kept and reused. A newer level-up cancels the pending show of the
		/// one before, so only the latest is shown.
		/// </summary>
		private void AddMasteryReaction<T>(GlobalUIConfig.MasteryInfo masteryInfo, int level, T mastery) where T : Enum
		{
			if (!this.ShouldShow)
			{
				return;
			}
			if (this.m_masteryReaction == null)
			{
				this.m_masteryReaction = MonoSingleton<UIPool>.Instance.Get<MasteryReactionEntry>(this.m_masteryReactionEntryPrefab, this.m_container);
			}
			this.m_masteryReaction.Setup(new MasteryNotificationManager.MasteryChangeData
			{
				MasteryInfo = masteryInfo,
				ChangeValue = level
			});
			this.m_masteryDelayTokenSource.Cancel();
			this.m_masteryDelayTokenSource = new CancellationTokenSource();
			this.ShowMasteryReaction(this.m_masteryDelayTokenSource.Token);
		}
	}
}
