/*
 * Shows the two day counts from the research's completion estimation: the research on its own and
 * the research in the queue.
 */
using System.Threading;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ResearchEstimationView : ViewUI<ResearchViewData>
    {
        [SerializeField] private IntegerTextTarget m_remainingTime;
        [SerializeField] private IntegerTextTarget m_remainingTimeInQueue;
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_remainingTime.Set(Data.CompletionEstimation.RemainingDaysSelf, process, instant);
            m_remainingTimeInQueue.Set(Data.CompletionEstimation.RemainingDaysInQueue, process, instant);
        }
    }
}
