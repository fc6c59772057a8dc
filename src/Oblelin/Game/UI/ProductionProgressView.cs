/*
 * Displays a production's progress as numbers and as bars. The numbers are current points, points
 * per unit, total points needed and estimated days left. Three float dispatch lists show current,
 * next-day and previous-day progress, and an optional slotted bar shows current progress. With
 * m_withProgressOnly, the dispatched values and the bar are rescaled to cover only the units that
 * have started.
 */
using System.Threading;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ProductionProgressView : ViewUI<ProductionViewData>
    {
        [SerializeField] private IntegerTextTarget m_current;
        [SerializeField] private IntegerTextTarget m_requiredPerUnit;
        [SerializeField] private IntegerTextTarget m_required;
        [SerializeField] private NumberTarget m_remainingDayEstimation;
        
        [SerializeField] private FloatBehaviour.DispatchList m_currentProgress;
        [SerializeField] private FloatBehaviour.DispatchList m_progressNextDay;
        [SerializeField] private FloatBehaviour.DispatchList m_previousDayProgress;

        /// <summary>
        /// Optional; the bar is only touched when it is assigned.
        /// </summary>
        [SerializeField] private SimpleProgressBar m_progressBar;
        [SerializeField] private bool m_withProgressOnly;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // Scales the bars so the items that have any progress fill the whole bar: 6 items with
            // 2 progressed gives a modifier of 3. With zero progress the modifier stays at 1.
            float modifier = m_withProgressOnly && Data.ProgressedProduct != 0 ? (float)Data.ProduceAmount / Data.ProgressedProduct : 1f;
            m_current.Set(Data.CurrentProgress, process, instant);
            m_required.Set(Data.TotalRequired, process, instant);
            m_requiredPerUnit.Set(Data.UnitPointRequired, process, instant);
            m_remainingDayEstimation.Set(Data.RemainingDaysEstimation);

            // Each dispatch task is added to the process so the caller can wait for all three
            // animations together.
            process.Add(m_currentProgress.Dispatch(Data.NormalizedCurrentProgress * modifier, instant, cancellationToken));
            process.Add(m_progressNextDay.Dispatch(Data.NormalizedNextDayProgress * modifier, instant, cancellationToken));
            process.Add(m_previousDayProgress.Dispatch(Data.NormalizedPreviousDayProgress * modifier, instant, cancellationToken));

            if(m_progressBar != null)
            {
                if(m_withProgressOnly)
                {
                    // One slot per started unit. Example: ProduceAmount 6 at progress 0.25 gives
                    // ceil(1.5) = 2 slots and a fill of 0.25 × 3 = 0.75.
                    m_progressBar.SetupSlotCount((uint)Data.ProgressedProduct);
                    m_progressBar.SetProgress(Data.NormalizedCurrentProgress * modifier);
                }
                else
                {
                    // Without the rescaling, there is one slot per unit and the fill is the plain
                    // normalized progress.
                    m_progressBar.SetupSlotCount((uint)Data.ProduceAmount);
                    m_progressBar.SetProgress(Data.NormalizedCurrentProgress);
                }
            }
        }
    }
}
