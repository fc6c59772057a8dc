/*
 * Lays out active direct children as equal-height rows stacked upward from the bottom of this
 * rect, each row shifted sideways by a fixed step, then sets its own width to span all of them. As
 * an ILayoutController it receives SetLayoutHorizontal and SetLayoutVertical from Unity's layout
 * rebuild. The horizontal call does nothing, so all placement happens in SetLayoutVertical. The
 * lifecycle callbacks refresh the child cache and mark the layout dirty, and SetDirty defers that
 * mark by a frame when a rebuild is already running.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Collections;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    [ExecuteAlways]
    public class ObliqueVerticalLayoutGroup : UIBehaviour, ILayoutGroup, ILayoutController
    {
        [SerializeField] private float m_horizontalStepOffset = 10;
        private RectTransform m_rectTransform;
        /// <summary>
        /// Cache of active children, rebuilt on every callback and again at the start of
        /// SetLayoutVertical.
        /// </summary>
        List<RectTransform> m_children = new List<RectTransform>(10);
        protected override void Awake()
        {
            m_rectTransform = GetComponent<RectTransform>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            RefreshChildren();
            SetDirty();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            RefreshChildren();
            SetDirty();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            RefreshChildren();
            SetDirty();
        }

        void OnTransformChildrenChanged()
        {
            RefreshChildren();
            SetDirty();
        }

        protected override void OnCanvasHierarchyChanged()
        {
            RefreshChildren();
            SetDirty();
        }

        private void RefreshChildren()
        {
            m_children.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                // Uses activeSelf, so a child whose own flag is on is laid out even if an ancestor
                // is inactive. Each child must be a RectTransform or the cast throws.
                if (child.gameObject.activeSelf)
                {
                    m_children.Add((RectTransform)child);
                }
            }
        }

        public void SetLayoutHorizontal()
        {
            
        }

        public void SetLayoutVertical()
        {
            RefreshChildren();
            // Splits the height evenly: a 300-unit-high rect with 3 children gives rows of 100.
            // With no children the float division gives infinity, the loop is skipped and the
            // width becomes 0.
            var height = (transform as RectTransform).rect.height / m_children.Count;
            Vector2 startPoint = UIUtility.OffsetToPointInRect(m_rectTransform.rect, UIUtility.UIOffsetType.Bottom);
            float minX = 0f;
            float maxX = 0f;
            // The step is fixed, e.g. step 10 moves each row 10 units right of the last.
            float stepOffset = m_horizontalStepOffset;
            for (int i = 0; i < m_children.Count; i++)
            {
                var curtChild = m_children[i];
                curtChild.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

                // For step 10 and 3 children, x is -15, -5 and 5, so the offsets centre on the
                // bottom point; y puts the row pivots at 50, 150 and 250 above it for 100-unit
                // rows.
                curtChild.localPosition = startPoint + new Vector2(i * stepOffset - stepOffset * m_children.Count * 0.5f, height / 2 + height * i);
                // minX and maxX start at 0, so the measured span always includes the parent's
                // pivot.
                minX = Mathf.Min(minX, curtChild.localPosition.x + curtChild.rect.xMin);
                maxX = Mathf.Max(maxX, curtChild.localPosition.x + curtChild.rect.xMax);
            }
            // With the example rows 40 units wide and centred on their pivots, the span runs from
            // -35 to 25, giving a width of 60.
            m_rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, maxX - minX);
        }

        /// <summary>
        /// Does nothing while inactive. During a layout rebuild a new mark is deferred to the next
        /// frame through the coroutine rather than made at once.
        /// </summary>
        protected void SetDirty()
        {
            if (!IsActive())
                return;
            if (!CanvasUpdateRegistry.IsRebuildingLayout())
            {
                LayoutRebuilder.MarkLayoutForRebuild(m_rectTransform);
            }
            else
            {
                StartCoroutine(DelayedSetDirty(m_rectTransform));
            }
        }

        IEnumerator DelayedSetDirty(RectTransform rectTransform)
        {
            yield return null;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }
}
