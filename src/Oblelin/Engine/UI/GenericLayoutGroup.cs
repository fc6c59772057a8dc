/*
 * Places each active direct child of this RectTransform on a grid, column by column and then line
 * by line. Child i goes to start + (i mod itemsPerLine) * itemOffset + (i / itemsPerLine) *
 * lineOffset, set as its local position. The enable, animation, dimension, child-change and canvas
 * hooks each rebuild the cached child list and mark the layout dirty. The Unity layout system then
 * calls SetLayoutVertical, which does all the positioning; the horizontal pass does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    [ExecuteAlways]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class GenericLayoutGroup : UIBehaviour, ILayoutGroup
    {
        /// <summary>
        /// The divide and modulo in SetLayoutVertical need this to be at least 1, which the Min
        /// attribute enforces in the inspector.
        /// </summary>
        [Min(1)]
        [SerializeField]
        private int m_itemPerLine = 1;
        [SerializeField]
        private Vector2 m_itemOffset;
        [SerializeField]
        private Vector2 m_lineOffset;
        [SerializeField]
        private Vector2 m_startPosition;

        /// <summary>
        /// Active children in sibling order; RefreshChildren clears and refills it each time.
        /// </summary>
        private List<RectTransform> m_children = new List<RectTransform>(10);
        private RectTransform m_rectTransform;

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

        private void OnTransformChildrenChanged()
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
                Transform child = transform.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    // The cast is direct, so every active child must have a RectTransform.
                    m_children.Add((RectTransform)child);
                }
            }
        }

        #region ILayoutGroup Implementation

        public void SetLayoutHorizontal()
        {
        }

        public void SetLayoutVertical()
        {
            // The list is rebuilt here too, so positions match the current children even when no
            // hook ran since the last change.
            RefreshChildren();

            var start = m_startPosition;
            for (int i = 0; i < m_children.Count; i++)
            {
                int lineIndex = i / m_itemPerLine;
                var child = m_children[i];
                var target = start + (i % m_itemPerLine) * m_itemOffset + lineIndex * m_lineOffset;
                child.localPosition = target;
            }
        }
        #endregion

        /// <summary>
        /// Does nothing while inactive. During a layout rebuild, marking is deferred to the next
        /// frame instead of being done immediately.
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

        private IEnumerator DelayedSetDirty(RectTransform rectTransform)
        {
            // Yielding null resumes on the next frame, after the current rebuild has finished.
            yield return null;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }
}
