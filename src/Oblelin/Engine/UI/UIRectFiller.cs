/*
 * Fills a RectTransform across its parent in one direction according to a float value. Each change
 * sets the pivot from GetPivot's edge and stretches the anchors across the parent along the fill
 * axis. It then remaps the value through m_range and m_reverse, and sets sizeDelta so the rect
 * covers that fraction of the parent. Non-instant changes tween from the previous remapped value,
 * m_previousValue, and the tween is added to the animation process.
 */
using System.Threading;
using Oblelin.Engine.UI;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class UIRectFiller : FloatBehaviour
    {
        private enum FillDirection
        {
            Up,
            Down,
            Left,
            Right,
        }
        [SerializeField] private FillDirection m_fillDirection = FillDirection.Right;
        [SerializeField] private bool m_reverse;
        [SerializeField] private Vector2 m_range = new Vector2(0f, 1f);
        [SerializeField] private TweenParameter m_tween;

        private Tween m_currentTween;
        /// <summary>
        /// Last remapped fill value, used as the start of the next tween. It is 0 until the first
        /// change.
        /// </summary>
        private float m_previousValue;

        /// <summary>
        /// Get a remapped value based on range.
        /// </summary>
        /// <param name="value">Fill value see <see cref="Mathf.Lerp(float, float, float)"/>.</param>
        /// <returns>Result between min and max after remap.</returns>
        private float GetFillValue(float value)
        {
            // For example, range (0.2, 0.8) with value 0.5 gives 0.5, and with reverse on, value
            // 0.25 gives Lerp(0.2, 0.8, 0.75) = 0.65.
            return Mathf.Lerp(m_range.x, m_range.y, m_reverse ? 1 - value : value);
        }

        protected override void OnValueChanged(float value, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
        {
            var self = (RectTransform)transform;
            var parent = (RectTransform)self.parent;
            var pivot = this.GetPivot();
            self.SetPivot(pivot);

            // Vertical fills stretch the anchors from the parent's bottom to its top, so height
            // comes from sizeDelta alone. Horizontal fills do the same for width. The other axis
            // keeps its anchors.
            if (m_fillDirection == FillDirection.Down || m_fillDirection == FillDirection.Up)
            {
                self.anchorMin = new Vector2(self.anchorMin.x, 0f);
                self.anchorMax = new Vector2(self.anchorMax.x, 1f);
            }
            else
            {
                self.anchorMin = new Vector2(0f, self.anchorMin.y);
                self.anchorMax = new Vector2(1f, self.anchorMax.y);
            }

            // The old tween is completed before remapping, so it finishes at its own end value
            // before the new one starts.
            m_currentTween?.Kill(true);
            // remap value if needed
            value = GetFillValue(value);

            if (instant)
            {

                self.sizeDelta = GetSizeDelta(value, self.sizeDelta, parent.rect.size);

            }
            else
            {
                // The tween starts from the last remapped value, not the rect's current size.
                // tweenValue holds the running value for DOTween's getter.
                var tweenValue = m_previousValue;
                m_currentTween = DOTween.To(() => tweenValue, a =>
                {
                    // sizeDelta and the parent's size are read again on every step, so the fill
                    // follows a parent that resizes during the tween.
                    self.sizeDelta = GetSizeDelta(a, self.sizeDelta, parent.rect.size);
                    tweenValue = a;
                }, value, m_tween.Duration).ApplyParameter(m_tween);
                process.Add(m_currentTween.AsyncWaitForCompletion());
            }
            // This is stored after remapping, so the next tween starts in the same remapped units.
            m_previousValue = value;
        }

        private Vector2 GetSizeDelta(float fillValue, Vector2 sizeDelta, Vector2 parentSize)
        {
            // With stretched anchors, a sizeDelta of -(1 - fill) × parent size leaves the rect at
            // fill of the parent. For example, fill 0.25 in a 400-wide parent gives -300, a
            // 100-wide rect.
            return m_fillDirection == FillDirection.Up || m_fillDirection == FillDirection.Down ? new Vector2(sizeDelta.x, (1 - fillValue) * -parentSize.y) : new Vector2((1 - fillValue) * -parentSize.x, sizeDelta.y);
        }

        private UIUtility.UIOffsetType GetPivot()
        {
            UIUtility.UIOffsetType idx;
            // The pivot goes on the edge the fill grows from, opposite the fill direction. For
            // example, filling Right grows from the Left edge, and the default case also gives
            // Left.
            switch (m_fillDirection)
            {
                case FillDirection.Left:
                    idx = UIUtility.UIOffsetType.Right;
                    break;
                case FillDirection.Right:
                default:
                    idx = UIUtility.UIOffsetType.Left;
                    break;
                case FillDirection.Up:
                    idx = UIUtility.UIOffsetType.Bottom;
                    break;
                case FillDirection.Down:
                    idx = UIUtility.UIOffsetType.Top;
                    break;
            }
            return idx;

        }
    }
}
