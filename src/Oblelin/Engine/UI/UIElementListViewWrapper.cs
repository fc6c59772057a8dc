/*
 * Keeps a list of BoundlessElementUI components in step with the children of a ListView. The cache
 * is filled by the constructor, or on first read of ElementList when only the serialized fields
 * are set. Add, RemoveAt and Clear change both the view and the cache, so the two stay
 * index-aligned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [System.Serializable]
    public class UIElementListViewWrapper
    {
        [SerializeField] private ListView m_elementListView;
        [SerializeField] private BoundlessElementUI m_elementPrefab;
        
        private static readonly IReadOnlyList<BoundlessElementUI> s_EmptyList = new List<BoundlessElementUI>(0);
        private List<BoundlessElementUI> m_elementList;
        public IReadOnlyList<BoundlessElementUI> ElementList
        {
            get
            {
                if (m_elementList != null)
                {
                   return m_elementList;
                }

                // The empty list returned here is not cached, so a later read still builds from
                // the view once one is set.
                if (m_elementListView == null)
                {
                    return s_EmptyList;
                }

                m_elementList = new List<BoundlessElementUI>(m_elementListView.Count);
                for (int i = 0; i < m_elementListView.Count; i++)
                {
                    m_elementList.Add(m_elementListView[i].GetComponent<BoundlessElementUI>());
                }

                return m_elementList;
            }
        }

        public int Count => ElementList.Count;
        
        public UIElementListViewWrapper(ListView elementListView, BoundlessElementUI prefab)
        {
            m_elementListView = elementListView;
            m_elementPrefab = prefab;
            
            m_elementList = new List<BoundlessElementUI>(elementListView.Count);
            for (int i = 0; i < m_elementListView.Count; i++)
            {
                m_elementList.Add(m_elementListView[i].GetComponent<BoundlessElementUI>());
            }
        }

        public BoundlessElementUI Add()
        {
            // Forces the cache to exist first, so the new element lands at the same index as in
            // the view.
            _ = ElementList;
            var newElement = m_elementListView.Add(m_elementPrefab, false).GetComponent<BoundlessElementUI>();
            m_elementList.Add(newElement);
            return newElement;
        }

        public void RemoveAt(int index)
        {
            // Example: a view of 3 children with no cache first gets a 3-entry cache here, and
            // removing index 1 then leaves 2 entries in both.
            _ = ElementList;
            m_elementListView.RemoveAt(index, false);
            m_elementList.RemoveAt(index);
        }

        public void Clear()
        {
            m_elementListView.Clear();
            // The cache may not exist yet; if so, the next read builds it from the emptied view.
            m_elementList?.Clear();
        }
    }
}
