/*
 * Lays out active children in a grid with a fixed number of columns, filling each row left to
 * right from the top. Column widths are split equally from the available width and element height
 * is fixed; afterwards the group resizes itself vertically to fit the rows. The layout system
 * calls SetLayoutVertical during a rebuild, and the change callbacks request rebuilds through
 * SetDirty.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class RowLayoutGroup : UIBehaviour, ILayoutGroup
    {
        [SerializeField] private RectOffset m_padding = new RectOffset();
        [SerializeField, Min(1)] private int m_columnCount = 2;
        [SerializeField] private float m_elementHeight = 100f;
        [SerializeField] private Vector2Int m_spacing;

        protected override void OnRectTransformDimensionsChange()
        {
            SetDirty();
        }

        protected override void OnEnable()
        {
            SetDirty();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            SetDirty();
        }

        private void OnTransformChildrenChanged()
        {
            SetDirty();
        }

        protected override void OnCanvasHierarchyChanged()
        {
            SetDirty();
        }

        public void SetLayoutHorizontal() { }

        public void SetLayoutVertical()
        {
            var rt = (RectTransform)transform;
            // Per-column width after padding and gaps. For example, width 500, horizontal padding
            // 20, spacing.x 10 and 2 columns give (500-20-10)/2 = 235.
            var totalWidth = (rt.rect.size.x - m_padding.horizontal - (m_spacing.x * (m_columnCount - 1))) / m_columnCount;
            int activeChildCount = 0;
            for (int i = 0; i < rt.childCount; i++)
            {
                var child = (RectTransform)rt.GetChild(i);
                // Inactive children take no slot, because the slot counter only advances for
                // active ones.
                if (!child.gameObject.activeSelf) continue;
                // A top-left anchor and pivot make x and y offsets from the top-left corner, which
                // is why y is negated below.
                child.anchorMin = new Vector2(0, 1);
                child.anchorMax = new Vector2(0, 1);
                var columnIndex = activeChildCount % m_columnCount;
                var rowIndex = activeChildCount / m_columnCount;
                child.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, totalWidth);
                child.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_elementHeight);
                float y = m_padding.top + rowIndex * (m_elementHeight + m_spacing.y);
                float x = m_padding.left + columnIndex * (totalWidth + m_spacing.x);
                child.pivot = new Vector2(0, 1);
                child.anchoredPosition = new Vector2(x, -y);
                activeChildCount++;
            }

            // Row count is (active-1)/columns+1 with integer division. For example, 5 children in
            // 2 columns give 4/2+1 = 3 rows, so the height is 3*elementHeight + top and bottom
            // padding + 2*spacing.y. With no active children one row's height is still reserved.
            var totalSize = (Mathf.Max(0, activeChildCount - 1) / m_columnCount + 1) * m_elementHeight + m_padding.top + m_padding.bottom + m_spacing.y * (Mathf.Max(0, activeChildCount - 1) / m_columnCount);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, totalSize);
        }

        protected void SetDirty()
        {
            if (!IsActive())
                return;
            // A rebuild cannot be requested while one is running, so in that case the mark is
            // deferred by one frame through a coroutine.
            if (!CanvasUpdateRegistry.IsRebuildingLayout())
                LayoutRebuilder.MarkLayoutForRebuild(((RectTransform)transform));
            else
                StartCoroutine(DelayedSetDirty((RectTransform)transform));
        }

        private IEnumerator DelayedSetDirty(RectTransform rectTransform)
        {
            yield return null;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }
}
