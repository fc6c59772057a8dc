/*
 * Scrolls a ScrollRect so that a given direct child of its content lines up with the top of the
 * viewport, shifted by an inspector offset. FocusOnItem rebuilds the content layout, measures the
 * gap between the child's top edge and the viewport's top edge in the scroll rect's local space,
 * turns it into a fraction of the scrollable range and shifts normalizedPosition by it. Awake
 * caches the scroll rect's transform, viewport and content, so FocusOnItem relies on Awake having
 * run.
 */
using UnityEngine;
using Oblelin.Engine.UI;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class ScrollRectElementFocusHelper : MonoBehaviour
    {
        [SerializeField] private ScrollRect m_scrollRect;
        [SerializeField] private Vector2 m_extraOffset;
        private RectTransform m_scrollTransform;
        private RectTransform m_viewport;
        private RectTransform m_content;

        public void FocusOnItem(RectTransform target)
        {
            // #Prevent selecting invalid element.
            if (target == null || !target.gameObject.activeSelf || target.parent != m_content)
                return;

            // Rebuilding first makes sizes and positions current when children were just added or
            // resized.
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_content);
            // #Calc target position on scroll view
            Vector3 targetPositionOnScrollRect =
                GetWorldPointInRect(m_scrollTransform, target.RectOffsetToWorld(UIUtility.UIOffsetType.Top));
            // #Align center
            Vector3 alignCenterScrollOffset =
                GetWorldPointInRect(m_scrollTransform, m_viewport.RectOffsetToWorld(UIUtility.UIOffsetType.Top)) -
                targetPositionOnScrollRect - (Vector3)m_extraOffset;
            alignCenterScrollOffset.z = 0; // For NaN issue, z is unused and zero.
            // #Prevention on no movement in some direction.
            if (!m_scrollRect.horizontal)
                alignCenterScrollOffset.x = 0;
            if (!m_scrollRect.vertical)
                alignCenterScrollOffset.y = 0;

            // #Align percentage
            Vector2 alignPercentageScrollOffset = new Vector2(
                alignCenterScrollOffset.x /
                (m_content.rect.size.x - m_scrollTransform.rect.size.x),
                alignCenterScrollOffset.y /
                (m_content.rect.size.y - m_scrollTransform.rect.size.y));
            // #Final destination
            Vector2 targetPosition = m_scrollRect.normalizedPosition - alignPercentageScrollOffset;
            // #Clamp to normalized
            if (m_scrollRect.movementType != ScrollRect.MovementType.Unrestricted)
            {
                targetPosition.x = Mathf.Clamp01(targetPosition.x);
                targetPosition.y = Mathf.Clamp01(targetPosition.y);
            }

            m_scrollRect.normalizedPosition = targetPosition;
        }


        private void Awake()
        {
            if (m_scrollRect == null)
                m_scrollRect = GetComponent<ScrollRect>();
            m_scrollTransform = (RectTransform)m_scrollRect.transform;
            m_viewport = m_scrollRect.viewport;
            m_content = m_scrollRect.content;
        }

        private Vector3 GetWorldPointInRect(RectTransform target, Vector3 worldPoint)
        {
            return target.InverseTransformPoint(worldPoint);
        }
    }
}
