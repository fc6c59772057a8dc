/*
 * Shows the research's queue position one-based: index 0 displays as 1.
 */
using System.Threading;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ResearchQueueIndexView : ViewUI<ResearchViewData>
    {
        [SerializeField] private IntegerTextTarget m_indexText;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_indexText.Set(Data.IndexInQueue + 1, process, instant);
        }
    }
}
