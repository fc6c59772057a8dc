/*
 * Moves a transform between an empty and a full position according to a float value, like a
 * sliding fill. OnValueChanged either jumps to the new value or sets m_targetValue. Update then
 * moves m_currentValue toward the target each frame, after an optional delay, at a speed read from
 * m_velocityCurve for the remaining distance, and writes the interpolated position every frame.
 * The animation flags choose which directions animate; a change in a non-animated direction is
 * placed on the next Update.
 */
using System.Threading;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [DefaultExecutionOrder(-10)]
    public class UIMaskFiller : FloatBehaviour
    {
        private RectTransform RectTransform => (RectTransform)transform;
        [System.Flags]
        private enum AnimationType
        {
            Descending = 1 << 0,
            Ascending = 1 << 1,
        }
        [SerializeField] private Vector3 m_fullPosition;
        [SerializeField] private Vector3 m_emptyPosition;
        [SerializeField] private bool m_useAnchor;
        [SerializeField] private bool m_normalized;
        [SerializeField] private bool m_reverse;
        [SerializeField] private bool m_alwaysInstant = true;
        [SerializeField] private AnimationType m_animationType = AnimationType.Descending;
        [SerializeField] private AnimationCurve m_velocityCurve;
        [SerializeField] private float m_delay;

        /// <summary>
        /// Value currently shown. Update moves it toward m_targetValue.
        /// </summary>
        private float m_currentValue;
        private float m_targetValue;
        /// <summary>
        /// Seconds counted since the last restart of movement. It gates movement until it reaches
        /// m_delay.
        /// </summary>
        private float m_timer;

        private void OnDisable()
        {
            // Disabling snaps to the target, so re-enabling shows the final value instead of
            // resuming a half-finished slide.
            m_currentValue = m_targetValue;
        }

        void Update()
        {
            var dist = Mathf.Abs(m_targetValue - m_currentValue);
            // Speed depends on the remaining distance. For example, a curve giving 2 at distance
            // 0.5 moves the value 2 units per second while that far from the target.
            var speed = m_velocityCurve.Evaluate(dist);
            if (m_timer < m_delay)
            {
                m_timer += Time.deltaTime;
            }
            else
            {
                m_currentValue = Mathf.MoveTowards(m_currentValue, m_targetValue, speed * Time.deltaTime);
            }
            // The position is written every frame, even while waiting out the delay or at rest.
            var newPos = GetTargetPosition(m_currentValue);
            SetPosition(newPos);

        }

        protected override void OnValueChanged(float value, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
        {

            var targetPosition = GetTargetPosition(value);
            if (instant || m_alwaysInstant)
            {
                m_currentValue = m_targetValue = value;
                SetPosition(targetPosition);
                return;
            }
            // Rising values snap when Ascending is not set, and falling ones when Descending is
            // not set.
            if ((m_animationType & AnimationType.Ascending) == 0 && value > m_currentValue)
            {
                m_currentValue = m_targetValue = value;
                return;
            }
            if ((m_animationType & AnimationType.Descending) == 0 && value < m_currentValue)
            {
                m_currentValue = m_targetValue = value;
                return;
            }
            // The timer restarts only when the filler is resting at its target with the delay
            // already passed, so a new value arriving mid-slide keeps moving without waiting
            // again.
            if (m_timer > m_delay && Mathf.Approximately(m_currentValue, m_targetValue))
            {
                m_timer = 0;
            }
            m_targetValue = value;
            // The wait uses exact equality, which MoveTowards reaches because it lands exactly on
            // the target.
            process.Add(UITaskUtils.WaitUntil(() => m_currentValue == m_targetValue, cancellationToken));
        }

        private void SetPosition(Vector3 position)
        {
            if (m_useAnchor)
            {
                RectTransform.anchoredPosition3D = position;
                return;
            }
            transform.localPosition = position;

        }

        private Vector3 GetTargetPosition(float value)
        {
            // Reverse swaps the ends, so value 1 maps to the empty position and 0 to the full one.
            var targetPos = m_reverse ? m_emptyPosition : m_fullPosition;
            var sourcePos = m_reverse ? m_fullPosition : m_emptyPosition;

            if (m_normalized)
            {
                // Normalized positions are fractions of the rect size. For example, a y of 1 in a
                // rect 200 units high becomes 200.
                return Vector3.Lerp(sourcePos * RectTransform.rect.size, targetPos * RectTransform.rect.size, value);
            }
            return Vector3.Lerp(sourcePos, targetPos, value);
        }
    }
}
