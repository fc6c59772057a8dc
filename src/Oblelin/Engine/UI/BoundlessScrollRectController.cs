using System;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Shows a long list with at most m_elementCount elements: as the scroll rect moves, the
    /// elements are given the data indices of the window the scroll position points at.
    /// </summary>
    public class BoundlessScrollRectController : MonoBehaviour
    {
        [SerializeField] private ScrollRect m_scrollRect;
        [SerializeField] private UIElementListViewWrapper m_elements;
        [SerializeField] private int m_elementCount = 10;

        private int m_dataCount;
        private int m_firstIndex;

        /// <summary>
        /// Raised after the elements got their indices.
        /// </summary>
        public event Action OnContentItemFinishDrawing;
        /// <summary>
        /// Raised when elements were created or removed.
        /// </summary>
        public event Action OnItemArrayResized;

        private void OnEnable()
        {
            m_scrollRect.onValueChanged.AddListener(OnScroll);
        }

        private void OnDisable()
        {
            m_scrollRect.onValueChanged.RemoveListener(OnScroll);
        }

        public void SetSimulatedDataCount(int count)
        {
            m_dataCount = count;
            int elementCount = Mathf.Min(count, m_elementCount);
            if (m_elements.Count != elementCount)
            {
                while (m_elements.Count < elementCount)
                {
                    m_elements.Add();
                }
                while (m_elements.Count > elementCount)
                {
                    m_elements.RemoveAt(m_elements.Count - 1);
                }
                OnItemArrayResized?.Invoke();
            }

            m_firstIndex = Mathf.Clamp(m_firstIndex, 0, count - elementCount);
            Draw();
        }

        /// <summary>
        /// The top of a vertical scroll (position 1) shows the first data.
        /// </summary>
        private void OnScroll(Vector2 position)
        {
            int firstIndex = Mathf.RoundToInt((1f - position.y) * (m_dataCount - m_elements.Count));
            if (firstIndex != m_firstIndex)
            {
                m_firstIndex = firstIndex;
                Draw();
            }
        }

        private void Draw()
        {
            var elements = m_elements.ElementList;
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].ElementIndex = m_firstIndex + i;
            }

            OnContentItemFinishDrawing?.Invoke();
        }
    }
}
