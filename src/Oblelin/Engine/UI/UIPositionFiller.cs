/*
 * Places a RectTransform's anchored position along the line from m_start to m_end according to a
 * float value. Instant changes jump there; other changes tween there with DOTween using
 * m_parameter. For example, value 0.5 targets the midpoint.
 */
using System.Threading;
using Oblelin.Engine.UI;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class UIPositionFiller : FloatBehaviour
    {
        [SerializeField] private Vector3 m_start;
        [SerializeField] private Vector3 m_end;
        [SerializeField] private TweenParameter m_parameter;

        private Tween m_tween;

        protected override void OnValueChanged(float value, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
        {
            // The previous tween is completed first, so it ends at its own target before the new
            // one starts.
            m_tween?.Kill(true);
            RectTransform rectTransform = (RectTransform)transform;
            if (instant)
            {
                rectTransform.anchoredPosition = Vector3.Lerp(m_start, m_end, value);
            }
            else
            {
                m_tween = rectTransform.DOAnchorPos(Vector3.Lerp(m_start, m_end, value), m_parameter.Duration).ApplyParameter(m_parameter);
            }
        }

        private void OnDisable()
        {
            // Completing on disable leaves the rect at the tween's final position.
            m_tween?.Kill(true);
        }
    }
}
