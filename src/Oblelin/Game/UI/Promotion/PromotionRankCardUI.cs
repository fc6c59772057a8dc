/*
 * Card widget for one promotion: title, icons and objective progress, plus a visual state set
 * through a UI event dispatcher. Refresh applies the static parts and queues UpdateState on the
 * animation process. UpdateState cancels any state change still running and starts
 * InternalRefreshState with a fresh token. InternalRefreshState updates the progress group and
 * maps the promotion's status to one of the extra-state flags. Completed promotions split into
 * Current or Prev by comparing against the manager's current level data, so a card can need a
 * refresh when a different promotion completes.
 */
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI.Promotion
{
    public class PromotionRankCardUI : ViewWidget<PromotionData>, IUIEnumEventProvider<PromotionRankCardUI.PromotionUIExtraState>
    {
        [SerializeField] private UIEventDispatcher m_dispatcher = null;
        
        [SerializeField] private Image m_promotionIcon;
        [SerializeField] private Image m_promotionIconSelected;
        [SerializeField] private Image m_promotionIconHightlight;
        [SerializeField] private Image m_promotionIconSub;
        
        [SerializeField] private TextTarget m_promotionTitleLoc;
        [SerializeField] private TextTarget m_promotionTitleLocLockedState;
        
        [SerializeField] private GameObject m_progressGrp;
        [SerializeField] private TextTarget m_progressCountText;
        [SerializeField] private SimpleProgressBar m_simpleProgressBar;

        private CancellationTokenSource m_tokenSource = null;

        /// <summary>
        /// Exposes the dispatcher that InternalRefreshState drives, as required by
        /// IUIEnumEventProvider.
        /// </summary>
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        /// <summary>
        /// Each call cancels and disposes the previous source first, so only the latest state
        /// transition keeps running.
        /// </summary>
        public Task UpdateState(bool instant)
        {
            if (m_tokenSource != null)
            {
                m_tokenSource.Cancel();
                m_tokenSource.Dispose();
            }
            
            m_tokenSource = new CancellationTokenSource();
            
            return InternalRefreshState(instant, m_tokenSource.Token);
        }
        
        /// <summary>
        /// Each value is a single distinct bit, passed to the dispatcher as the card's extra state.
        /// </summary>
        public enum PromotionUIExtraState
        {
            Locked = 1 << 19,
            Next = 1 << 20,     // currently in progress
            Current = 1 << 21,  // CurrentPromotionLevel
            Prev = 1 << 22      // completed promotion
        }

        protected override bool IsValid(PromotionData data)
        {
            return data != null;
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // Redundant with IsValid rejecting null data, but keeps Refresh from reading a null
            // Data.
            if (Data == null)
            {
                return;
            }

            var data = Data;
            
            GeneralInfo info = data.PromotionInfo;
            
            m_promotionTitleLoc.Set(info.Name);
            m_promotionTitleLocLockedState.Set(info.Name);

            m_promotionIconSub.sprite = info.Icon;
            m_promotionIcon.sprite = info.Icon;
            // Falls back to the main icon when no highlight or selected sprite is assigned; Unity
            // object truthiness treats an unassigned or destroyed sprite as false.
            m_promotionIconHightlight.sprite = data.HighlightIcon ? data.HighlightIcon : info.Icon;
            m_promotionIconSelected.sprite = data.SelectedIcon ? data.SelectedIcon : info.Icon;

            // The state transition is added to the process, so the caller's animation waits for it
            // to finish.
            process.Add(UpdateState(instant));
        }

        private async Task InternalRefreshState(bool instant, CancellationToken token)
        {
            // Assumes Data is non-null, which holds when this is reached through Refresh but is
            // not checked for direct UpdateState calls.
            var data = Data;
            var currentObjectives = data.AllPromotionObjectives;
            
            // With zero objectives the progress group is hidden, which also avoids dividing by
            // zero below.
            if (currentObjectives.Count > 0)
            {
                m_progressGrp.SetActive(true);
                
                m_progressCountText.Set($"{data.GetCompletedAmount()}/{data.AllPromotionObjectives.Count}");
                m_simpleProgressBar.SetupSlotCount((uint)currentObjectives.Count);
                // For example, 2 of 5 objectives done shows "2/5", five slots and a fill of 0.4.
                m_simpleProgressBar.SetProgress(data.GetCompletedAmount() / (float)data.AllPromotionObjectives.Count);
            }
            else
            {
                m_progressGrp.SetActive(false);
            }

            PromotionUIExtraState extraState;
            
            switch (data.PromotionStatus)
            {
                case PromotionStatus.Active:
                    extraState = PromotionUIExtraState.Next;
                    break;
                
                case PromotionStatus.Inactive:
                    extraState = PromotionUIExtraState.Locked;
                    break;
                
                case PromotionStatus.Completed:
                    // Only the completed promotion that is the manager's current level shows as
                    // Current; every other completed one shows as Prev.
                    extraState = Singleton<PromotionManager>.Instance.CurentPromotionLevelData == data
                        ? PromotionUIExtraState.Current
                        : PromotionUIExtraState.Prev;
                    break;
                
                default:
                    // An unhandled status sends the enum's default, 0, which matches none of the
                    // four flags.
                    extraState = default;
                    break;
            }
            
            await m_dispatcher.SetState(extraState, instant, token);
        }
    }
}
