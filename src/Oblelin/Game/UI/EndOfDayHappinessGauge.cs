/*
 * Draws one happiness bucket. It counts its number up from zero, shows its change against the
 * previous report, and animates a fill to its share of the largest bucket.
 */
using Oblelin.Engine.UI;
using System.Threading;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EndOfDayHappinessGauge : ViewUI<EndOfDayHappinessData>
    {
        [SerializeField] private GameObject m_valueGameObject;
        [SerializeField] private NumberTarget m_value;
        [SerializeField] private TweenParameter m_valueTweenParameter;
        [SerializeField] private ValueComparisonView m_compareView;
        [SerializeField] private FloatBehaviour.DispatchList m_current;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_valueGameObject.SetActive(Data.Value > 0);

            m_value.Set(0);
            m_value.IncrementalSet(0, Data.Value, m_valueTweenParameter);

            // The fill is relative to the tallest bucket: Value 3 with Max 6 gives 0.5. A Max of
            // zero gives 0 instead of dividing.
            float newValue = Data.Max > 0 ? Data.Value / (float)Data.Max : 0.0f;

            m_compareView.Setup(Data.Value - Data.Previous);
            // Resetting to zero before dispatching makes the fill animate up from empty each time.
            m_current.Set(0.0f);
            process.Add(m_current.Dispatch(newValue, instant, cancellationToken));
        }
    }
}
