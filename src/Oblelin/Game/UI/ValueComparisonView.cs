/*
 * Converts a float into a comparison state for the dispatcher and shows the raw value in a number
 * target. The state comes from the float's FromFloat conversion.
 */
using System.Threading;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ValueComparisonView : StateView<float, ComparisonResult>
    {
        [SerializeField] private NumberTarget m_valueTarget;

        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            Dispatcher.SetState(Data.FromFloat(), instant, cancellationToken);
            m_valueTarget.Set(Data);
        }
    }
}
