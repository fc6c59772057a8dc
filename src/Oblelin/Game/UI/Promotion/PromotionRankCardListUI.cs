/*
 * Shows the promotion ranks as a selectable list of cards, with a progress bar for the tracked
 * promotion. Setup builds a SelectionList over the given data, lets the selection group create the
 * cards, preselects the tracked promotion's index and fills the bar at once. Card setup runs
 * through SetupOverride, and user selections are recorded as CurrentFocusedPromotion and forwarded
 * through OnPromotionSelected. NotifyCompleted and UnlockAndSelect look up a promotion's card by
 * index and refresh its visual state. This relies on list index i and selection-group child i
 * being the same promotion.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI.Promotion
{
    public class PromotionRankCardListUI : MonoBehaviour
    {
        [SerializeField] private OblelinSelectionGroup m_promotionCardSelectionGroup = null;
        
        [SerializeField] private PromotionCardListProgressBar m_tempProgressBar;

        /// <summary>
        /// Starts as an empty array so SetPorgressBarFill can read Count before Setup has run.
        /// </summary>
        private IReadOnlyList<PromotionData> m_currentPromotionList = new PromotionData[0];

        private SelectionList<PromotionData> m_promotionDatas;

        public event Action<PromotionData> OnPromotionSelected;
        public PromotionData CurrentFocusedPromotion { get; private set; }

        public void Setup(IReadOnlyList<PromotionData> promotionDataList)
        {
            m_currentPromotionList = promotionDataList;

            int lastIndex = Singleton<PromotionManager>.Instance.CurrentTrackPromotionIndex;

            int count = Singleton<PromotionManager>.Instance.TotalPromotionCount;
            // Clamps only the upper end: with 5 promotions and a tracked index of 5, card 4 is
            // selected. A negative index is passed through unchanged.
            int clampedLast = lastIndex >= count ? count - 1 : lastIndex;

            m_promotionDatas = new SelectionList<PromotionData>(m_currentPromotionList, OnSelected, false);
            // Installed before the group's Setup, which creates the cards and needs this override
            // to give each card its PromotionRankCardUI data.
            m_promotionDatas.SetSetupOverride(SetupOverride);

            m_promotionCardSelectionGroup.Setup(m_promotionDatas);

            m_promotionDatas.Select(clampedLast, true);
            
            // Taken straight from the selection list, so the focus is set even if the preselection
            // does not go through OnSelected.
            CurrentFocusedPromotion = m_promotionDatas.Selected;
            SetPorgressBarFill(instant: true);
        }

        /// <summary>
        /// Finds the completed promotion's card and refreshes it. Only the first match with a
        /// PromotionRankCardUI is handled.
        /// </summary>
        public void NotifyCompleted(PromotionData promotionData)
        {
            for (int i = 0; i < m_promotionDatas.Count; i++)
            {
                if (m_promotionDatas[i] == promotionData && m_promotionCardSelectionGroup[i].TryGetComponent(out PromotionRankCardUI cardUI))
                {
                    cardUI.UpdateState(false);
                    
                    // updated the prev one to be completed state. 
                    if (i > 0 && m_promotionCardSelectionGroup[i-1].TryGetComponent(out cardUI))
                    {
                        cardUI.UpdateState(false);
                    }
                    
                    break;
                }
            }
            
            // Animated here, unlike the instant fill in Setup.
            SetPorgressBarFill(instant: false);
        }

        public void UnlockAndSelect(PromotionData promotionData)
        {
            for (int i = 0; i < m_promotionDatas.Count; i++)
            {
                if (m_promotionDatas[i] == promotionData &&  m_promotionCardSelectionGroup[i].TryGetComponent(out PromotionRankCardUI cardUI))
                {
                    m_promotionDatas.Select(promotionData, false);
                    cardUI.UpdateState(false);
                    break;
                }
            }
        }

        private void SetupOverride(Component component, PromotionData data)
        {
            if (component.TryGetComponent(out PromotionRankCardUI uiComponent))
            {
                uiComponent.Setup(data);
            }
        }

        /// <summary>
        /// The bar shows the tracked index out of the full list size.
        /// </summary>
        private void SetPorgressBarFill(bool instant = false)
        {
            int count = m_currentPromotionList.Count;
            int lastIndex = Singleton<PromotionManager>.Instance.CurrentTrackPromotionIndex;
            
            m_tempProgressBar.Setup(lastIndex, count, instant);
        }
        
        /// <summary>
        /// The instant flag from the selection list is not used; the focus and the event are
        /// updated the same way in both cases.
        /// </summary>
        private void OnSelected(PromotionData selected, bool instant)
        {
            CurrentFocusedPromotion = selected;
            OnPromotionSelected?.Invoke(CurrentFocusedPromotion);
        }
        
        private void OnDisable()
        {
            CurrentFocusedPromotion = null;
        }
    }
}
