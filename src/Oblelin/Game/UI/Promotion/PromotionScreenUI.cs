/*
 * Screen that pairs the promotion rank list on the left with a detail panel on the right and hosts
 * a completion confirmation page. The list and detail are filled when the screen starts to show,
 * and the detail follows the list selection through OnPromotionSelected. Promotion and objective
 * events from the EventBus update the list and detail while the screen is enabled. Applying a
 * fully progressed active promotion opens the confirmation, and confirming completes the tracked
 * promotion. Every subscription made in OnEnable is undone in OnDisable, so handlers never stack
 * across enable cycles.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Promotion;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI.Promotion
{
    public class PromotionScreenUI : UIScreen
    {
        [Header("left side list")]
        [SerializeField] private PromotionRankCardListUI m_promotionRankListUI;

        [Header("right side content")]
        [SerializeField] private PromotionDataDetailInfoUI m_promotionDetailUI;
        
        [Header("celebrate page")]
        [SerializeField] private PromotionCompleteConfirmUI m_promotionCompleteComfirmUI;

        [SerializeField][Header("temp")] private IntegerTextTarget m_moneyText;
        
        [SerializeField] private OblelinButton m_backButton = null;

        protected override void OnShown()
        {
            base.OnShown();

            // Dispatched only after the show finishes, while the list refresh happens at the start
            // of the show.
            EventBus.Dispatch(UIEvents.OPEN_PROMOTION_SCREEN);
        }

        protected override void OnShowBegin()
        {
            base.OnShowBegin();
            
            RefreshList();
        }

        protected override void OnHideBegin()
        {
            base.OnHideBegin();

            // The confirmation is closed without animation so it does not stay open under a screen
            // that is hiding.
            if (m_promotionCompleteComfirmUI.IsShowing)
            {
                m_promotionCompleteComfirmUI.HideInstant();
            }

        }

        private void RefreshList()
        {
            // Cleared first so the panel shows nothing if both the tracked promotion and the
            // current level are null.
            m_promotionDetailUI.Clear();

            // The detail shows the tracked promotion, or the current level when nothing is
            // tracked. The list's own preselection comes from the manager's tracked index instead.
            var targetPromotion = Singleton<PromotionManager>.Instance.TrackingPromotion ??
                                  Singleton<PromotionManager>.Instance.CurentPromotionLevelData;
            
            m_promotionRankListUI.Setup(Singleton<PromotionManager>.Instance.Promotions);
            m_promotionDetailUI.Setup(targetPromotion);
        }

        private void OnPromotionSelected(PromotionData selectedPromotion)
        {
            // A null selection, for example after the list was cleared, empties the detail panel
            // instead of leaving stale data.
            if (selectedPromotion != null)
            {
                m_promotionDetailUI.Setup(selectedPromotion);
            }
            else
            {
                m_promotionDetailUI.Clear();
            }
        }
        
        private void OnEnable()
        {
            m_backButton.OnClick.AddListener(OnBackButtonClicked);
            
            m_promotionRankListUI.OnPromotionSelected += OnPromotionSelected;
            m_promotionDetailUI.OnApplyCurrentLevel += OnApplyCurrentPromotionLevel;

            EventBus.AddListener<PromotionData>(PromotionEvents.PROMOTION_COMPLETED, OnPromotionCompleted);
            EventBus.AddListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETION_COUNT_UPDATED, OnPromotionObjectiveUpdated);
            // Both objective events go to one handler, which rebuilds the whole list.
            EventBus.AddListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETED, OnPromotionObjectiveUpdated);
            
            m_promotionCompleteComfirmUI.OnConfirmed += OnPromotionConfirmed;
        }
        
        private void OnDisable()
        {
            m_backButton.OnClick.RemoveListener(OnBackButtonClicked);
            
            m_promotionRankListUI.OnPromotionSelected -= OnPromotionSelected;
            m_promotionDetailUI.OnApplyCurrentLevel -= OnApplyCurrentPromotionLevel;
            
            EventBus.RemoveListener<PromotionData>(PromotionEvents.PROMOTION_COMPLETED, OnPromotionCompleted);
            EventBus.RemoveListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETION_COUNT_UPDATED, OnPromotionObjectiveUpdated);
            EventBus.RemoveListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETED, OnPromotionObjectiveUpdated);
            
            m_promotionCompleteComfirmUI.OnConfirmed -= OnPromotionConfirmed;
        }

        protected override void OnCancel()
        {
            base.OnCancel();

            // Closes the confirmation page along with the screen's own cancel handling.
            if (m_promotionCompleteComfirmUI.IsShowing)
            {
                m_promotionCompleteComfirmUI.Hide();
            }
        }

        private void OnBackButtonClicked()
        {
            // The back button acts only when this screen is on top, so it cannot cancel a screen
            // shown above it.
            if (MonoSingleton<UIManager>.Instance.CurrentScreen == this)
            {
                OnCancel();
            }
        }

        /// <summary>
        /// Refreshes the detail only if it is showing the completed promotion, then updates the
        /// cards. If tracking has moved to a different promotion, that one is unlocked and
        /// selected.
        /// </summary>
        private void OnPromotionCompleted(PromotionData completedPromotionData)
        {
            if (m_promotionDetailUI.Data == completedPromotionData)
            {
                m_promotionDetailUI.Setup(completedPromotionData);
            }
            
            m_promotionRankListUI.NotifyCompleted(completedPromotionData);
            
            var currentTrack = Singleton<PromotionManager>.Instance.TrackingPromotion;

            if (currentTrack != null && currentTrack != completedPromotionData)
            {
                m_promotionRankListUI.UnlockAndSelect(currentTrack);
            }
        }

        private void OnApplyCurrentPromotionLevel(PromotionData promotionToApply)
        {
            // Only an active promotion can be applied; locked or already completed ones are
            // ignored.
            if (promotionToApply == null || promotionToApply.PromotionStatus != PromotionStatus.Active)
            {
                return;
            }

            // Approximately guards against float rounding, so a fully completed promotion whose
            // ratio is just under 1 still passes.
            if (Mathf.Approximately(1f, promotionToApply.GetNormalizedProgress()))
            {
                m_promotionCompleteComfirmUI.Show();

                // The confirmation gets the current level as the old rank and the promotion being
                // applied as the new one.
                var uiData = new PromotionConfirmUIData(Singleton<PromotionManager>.Instance.CurentPromotionLevelData, promotionToApply);
                
                m_promotionCompleteComfirmUI.Setup(uiData);
            }
        }

        private void OnPromotionObjectiveUpdated(PromotionObjectiveData promotionObjectiveData)
        {
            // Calling Setup again rebuilds the cards and reselects the tracked index, so the
            // user's manual selection is replaced.
            m_promotionRankListUI.Setup(Singleton<PromotionManager>.Instance.Promotions);
        }

        private void OnPromotionConfirmed()
        {
            // Requires a tracked promotion; this is reached from the confirmation opened for an
            // active promotion.
            Singleton<PromotionManager>.Instance.TrackingPromotion.CompletePromotion();
        }
    }
}
