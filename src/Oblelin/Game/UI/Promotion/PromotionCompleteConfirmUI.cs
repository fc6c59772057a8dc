/*
 * Shows the promotion-complete dialog for a current/tracked PromotionConfirmUIData pair. The badge
 * shows both levels, and the reward list shows the tracked level's completion actions. Confirming
 * hides the dialog and then raises OnConfirmed. While enabled, the dialog holds a
 * UIScreen.BlockShortcut on itself.
 */
using System;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI.Promotion {
    public struct PromotionConfirmUIData {
        public PromotionData CurrentLevel;
        public PromotionData TrackingLevel;
        public PromotionConfirmUIData(PromotionData current, PromotionData tracking) {
            this.CurrentLevel = current;
            this.TrackingLevel = tracking;
        }
    }

    public class PromotionCompleteConfirmUI : DataWidget<PromotionConfirmUIData> {
        [SerializeField] private PromotionBadgeUI m_badgeUI; 
        [SerializeField] private OblelinButton m_confirmButton;
        [SerializeField] private RewardListViewUI m_rewardListView;

        protected override void OnDataSet(PromotionConfirmUIData data) {
            var rewardActions = data.TrackingLevel.PromotionConfig.PromotionCompletedActions;
            // With no completion actions, the reward list is hidden rather than shown empty.
            if(rewardActions.Count < 1) {
                m_rewardListView.Hide();
            } else {
                m_rewardListView.Show();
                m_rewardListView.Setup(rewardActions);
            }

            m_badgeUI.Setup(data);
        }

        protected override void OnDataRelease(PromotionConfirmUIData data) {

        }

        private void OnEnable() {
            // The click listener and the shortcut block are added on enable and removed on
            // disable, so they last only while the dialog is active.
            m_confirmButton.OnClick.AddListener(this.NotifyConfirm);
            UIScreen.BlockShortcut(this);
        }

        private void OnDisable() {
            m_confirmButton.OnClick.RemoveListener(this.NotifyConfirm);
            UIScreen.ReleaseShortcut(this);
        }

        public event Action OnConfirmed; 

        private void NotifyConfirm() {
            // The dialog hides itself before the OnConfirmed listeners run.
            this.Hide();
            this.OnConfirmed?.Invoke();
        }
    }
}
