/*
 * Shows a promotion's current rank card and its objectives. Refresh sets up the card, then
 * rebuilds the objective list from scratch with one objective UI per objective, or hides the
 * objective group when there are none. While enabled, the view listens on the event bus for
 * objective count updates and completions and refreshes itself fully for either event.
 */
using Oblelin.Game.UI.Promotion;
using Oblelin.Game.Promotion;
using System.Collections.Generic;
using UnityEngine;
using Oblelin.Engine.UI;
using System.Threading;
using Oblelin.Engine.Events;

namespace Oblelin.Game.UI
{
    public class PromotionInfoView : ViewUI<PromotionData>
    {
        [SerializeField] private PromotionRankCardUI m_currentPromotionRankCard = null;

        [SerializeField, Header("objective data")] private GameObject m_objectiveGroup = null;
        [SerializeField] private ListView m_objectiveListView = null;
        [SerializeField] private PromotionObjectiveUI m_objectivePrefab = null;

        /// <summary>
        /// Listeners are added on enable and removed on disable with the same handler, so a
        /// disabled view receives no objective events.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            EventBus.AddListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETION_COUNT_UPDATED, OnPromotionObjectiveUpdated);
            EventBus.AddListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETED, OnPromotionObjectiveUpdated);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventBus.RemoveListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETION_COUNT_UPDATED, OnPromotionObjectiveUpdated);
            EventBus.RemoveListener<PromotionObjectiveData>(PromotionEvents.PROMOTIONOBJECTIVE_COMPLETED, OnPromotionObjectiveUpdated);
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_currentPromotionRankCard.Setup(Data);
            IReadOnlyList<PromotionObjectiveData> promotionObjectiveDatas = Data.AllPromotionObjectives;

            if(promotionObjectiveDatas.Count > 0)
            {
                m_objectiveGroup.SetActive(true);

                // Clearing the list first stops repeated refreshes from stacking duplicate
                // entries.
                m_objectiveListView.Clear();

                for(int i = 0; i < promotionObjectiveDatas.Count; i++)
                {
                    PromotionObjectiveUI promotionObjectiveUI = m_objectiveListView.Add(m_objectivePrefab);
                    promotionObjectiveUI.Setup(promotionObjectiveDatas[i]);
                }
            }
            else
            {
                m_objectiveGroup.SetActive(false);
            }

        }

        private void OnPromotionObjectiveUpdated(PromotionObjectiveData promotionObjectiveData)
        {
            // Any objective event triggers a full instant refresh with no animation and a default
            // cancellation token, whether or not the objective belongs to the promotion being
            // shown.
            Refresh(AnimationFactory.None, true, default);
        }
    }
}
