/*
 * Keeps a subtype selection list and a vertical ScrollRect in step. Selecting an entry tweens the
 * scroll to that entry's tagged top offset. Scrolling finds the entry whose offset is nearest the
 * scroll position and selects it without notification, so no new tween starts. The offsets come
 * from TagNavigationRect and the content height from SetTotalHeight, and the owner calls both
 * after the data is set.
 */
using Oblelin.Engine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class HandbookSelectionListClickScroller : DataWidget<ISelectionList>
    {
        [SerializeField] private ScrollRect m_scrollRect = null;
        [SerializeField] private RectTransform m_viewPortTrans = null;
        [SerializeField] private float m_scrollDuration = 0.1f;

        /**
         * The height of the header for each tag
         */
        private List<float> m_navigationHeights = null;

        /**
         * The height of the entire scroller
         */
        private float m_scrollTotalHeight = 0;

        protected override void OnDataSet(ISelectionList list)
        {
            // A normalized y of 1 is the top of the ScrollRect, so each new list starts scrolled
            // to the top.
            m_scrollRect.normalizedPosition = new Vector2(m_scrollRect.normalizedPosition.x, 1f);
            m_scrollRect.onValueChanged.AddListener(OnScrollValueChanged);

            list.OnSelect += OnSelectElement;
            // One zero-filled slot is made for each list entry. TagNavigationRect ignores any
            // index beyond these slots.
            m_navigationHeights = new List<float>(new float[list.Count]);
        }

        protected override void OnDataRelease(ISelectionList list)
        {
            list.OnSelect -= OnSelectElement;
            m_scrollRect.onValueChanged.RemoveListener(OnScrollValueChanged);
        }

        public void TagNavigationRect(int index, float navigationHeight) 
        {
            if (index >= m_navigationHeights.Count)
            {
                return;
            }

            // Forces the content layout to update right away, so newly added children are laid
            // out.
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_scrollRect.content);
            m_navigationHeights[index] = navigationHeight;
        }

        public void SetTotalHeight(float totalHeight)
        {
            m_scrollTotalHeight = totalHeight;
        }

        private void OnSelectElement(int index, bool instant)
        {
            // Instant selections change the selection but do not scroll.
            if (instant)
            {
                return;
            }

            float verticalPosition = IndexToVerticalPosition(index);
            // The tween runs independent of Time.timeScale, so it still moves while time is scaled
            // to zero.
            m_scrollRect.DOVerticalNormalizedPos(
                verticalPosition,
                m_scrollDuration)
                .SetUpdate(UpdateType.Normal, true);
        }

        private void OnScrollValueChanged(Vector2 value)
        {
            int index = VerticalPositionToIndex(value.y);
            if (index != Data.SelectedIndex)
            {
                Data.SelectWithoutNotify(index, true);
            }
        }

        private int VerticalPositionToIndex(float position)
        {
            float height = m_viewPortTrans.rect.height;
            // Converts normalized y into pixels scrolled from the top. With a total of 1000, a
            // viewport of 200 and y of 0.5, the scroll is 800 - 400 = 400.
            float scroll = Mathf.Clamp(m_scrollTotalHeight - height - position * (m_scrollTotalHeight - height), 0, m_scrollTotalHeight);

            int i;
            int heightCount = m_navigationHeights.Count;
            for (i = 1; i < heightCount; ++i)
            {
                float thisHeight = m_navigationHeights[i - 1];
                float nextHeight = m_navigationHeights[i];

                if (scroll >= thisHeight && scroll < nextHeight)
                {
                    // Between two tagged offsets, the nearer one wins. Offsets 300 and 500 with a
                    // scroll of 420 pick the later index.
                    return (scroll - thisHeight < nextHeight - scroll) ? i - 1 : i;
                }

            }

            // A scroll at or beyond the last offset maps to the last entry.
            return heightCount - 1;
        }

        private float IndexToVerticalPosition(int index)
        {
            if (index >= m_navigationHeights.Count)
            {
                return 0f;
            }

            float height = m_navigationHeights[index];
            float viewportTrans = m_viewPortTrans.rect.height;

            // This is the inverse of VerticalPositionToIndex. An offset of 400, with a total of
            // 1000 and a viewport of 200, gives (800 - 400) / 800 = 0.5.
            return Mathf.Clamp((m_scrollTotalHeight - viewportTrans - height) /
                 (m_scrollTotalHeight - viewportTrans), 0, 1);
        }
    }
}
