/*
 * Drives three fill bars from research progress measured as fractions of the required points. The
 * first shows current progress, the second adds next-day points and the boost preview, and the
 * third adds only the boost preview. A finished research shows one full bar. Any bar whose value
 * would drop jumps there instantly instead of animating.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Research;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ResearchProgressFillView : ViewUI<ResearchViewData>
    {
        [SerializeField] private UIFiller m_currentProgress;
        [SerializeField] private UIFiller m_totalProgressNextDayAndBoost;
        [SerializeField] private UIFiller m_boostProgress;

        /// <summary>
        /// Extra points previewed on top of current progress, such as a boost under consideration.
        /// </summary>
        private int m_boostPreview;

        public int BoostPreview
        {
            get => m_boostPreview;
            // Refreshes right away with no animation when data is bound, so the bars follow the
            // preview as it changes.
            set
            {
                m_boostPreview = value;
                if (HasData)
                {
                    OnDataUpdated(AnimationFactory.None);
                }
            }
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            float current;
            float nextDayAdded;
            float boosted;

            // A finished research fills the current bar completely and shows no next-day or boost
            // part.
            if (Data.State.HasFlag(ResearchState.Done))
            {
                nextDayAdded = 0;
                current = 1;
                boosted = 0;
            }
            else
            {
                int currentProgress = Data.CurrentPoints;
                int requiredProgress = Data.Config.RequiredResearchPoints;

                // Example: required 200, current 50, next day 20, boost 30 gives current 0.25,
                // nextDayAdded 0.1 and boosted 0.15, so total is 0.5 and totalWithoutNextDay is
                // 0.4.
                nextDayAdded = (float)Data.Research.GetAddedPointsNextDay() / requiredProgress;
                current = (float)currentProgress / requiredProgress;

                boosted = (float) m_boostPreview / requiredProgress;
            }

            float total = current + nextDayAdded + boosted;
            float totalWithoutNextDay = current + boosted;

            m_currentProgress.ChangeValue(current, instant || IsInstant(m_currentProgress, current), process, cancellationToken);
            m_totalProgressNextDayAndBoost.ChangeValue(total, instant || IsInstant(m_totalProgressNextDayAndBoost, total), process, cancellationToken);
            m_boostProgress.ChangeValue(totalWithoutNextDay, instant || IsInstant(m_boostProgress, totalWithoutNextDay), process, cancellationToken);
        }

        /// <summary>
        /// True when the bar has a previous value above the new one, so decreases snap; a bar with
        /// no previous value animates unless the call is already instant.
        /// </summary>
        private bool IsInstant(UIFiller target, float newValue)
        {
            return target.Previous is { } previousValue && previousValue > newValue;
        }
    }
}
