/*
 * Shows a research's required and current points and passes its normalized progress to the float
 * dispatch list, all through the animation process.
 */
using System.Threading;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ResearchRequiredPointsView : ViewUI<ResearchViewData>
    {
        [SerializeField] private IntegerTextTarget m_requiredPoints;
        [SerializeField] private IntegerTextTarget m_currentPoints;
        [SerializeField] private FloatBehaviour.DispatchList m_normalizedProgress;
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_requiredPoints.Set(Data.Config.RequiredResearchPoints, process, instant);
            m_currentPoints.Set(Data.CurrentPoints, process, instant);
            
            process.Add(m_normalizedProgress.Dispatch(Data.NormalizedProgress, instant, cancellationToken));
        }
    }
}
