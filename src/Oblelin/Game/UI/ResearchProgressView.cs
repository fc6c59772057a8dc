/*
 * Shows "current / required" research points, with the current value coloured. It also shows
 * remaining days from the queue estimate or the research's own estimate, chosen by an inspector
 * toggle.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Research;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ResearchProgressView : ViewUI<ResearchViewData>
    {
        [SerializeField] private Color m_progressColor;
        [SerializeField] private TextTarget m_progressRatio;
        [SerializeField] private bool m_queueEstimation;
        [SerializeField] private TextTarget m_estimation;
                
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // Without progress the ratio reads "- / -" and the estimation text keeps whatever it
            // showed before.
            if (Data.Research.TryGetProgress(out var progress))
            {
                m_progressRatio.Set($"{m_progressColor.ApplyToText(progress.Current)} / {progress.Required}");

                int remainingDays = m_queueEstimation ? Data.CompletionEstimation.RemainingDaysInQueue : Data.CompletionEstimation.RemainingDaysSelf;
                m_estimation.Set(remainingDays);
            }
            else
            {
                m_progressRatio.Set($"- / -");
            }
        }
    }
}
