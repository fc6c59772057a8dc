/*
 * Keeps instances only for a contiguous window of indices from start to start+count-1, held in
 * index order in a linked list. SetRange compares the old window with the new one. It destroys
 * instances that fall out at either end and creates the missing ones through the factory.
 * Enumeration pairs each instance with its index, counting up from the window start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class ElementInstanceLinkedList : IEnumerable<(int, IUIElementInstance)>
    {
        private LinkedList<IUIElementInstance> m_instances = new LinkedList<IUIElementInstance>();
        private System.Func<int, IUIElementInstance> m_create;
        private int m_start;
        private int m_count;

        public ElementInstanceLinkedList(System.Func<int, IUIElementInstance> create)
        {
            m_create = create;
        }

        public void Clear()
        {
            while (m_instances.First != null)
            {
                m_instances.First.Value.Destroy();
                m_instances.RemoveFirst();
            }
            m_start = 0;
            m_count = 0;
        }

        public void SetRange(int start, int count)
        {
            var oldFirst = m_instances.First;
            // Walks the union of both windows in increasing index order. For example, with old
            // 5..9 and new 7..11, indices 5 and 6 are destroyed from the front, 7..9 are kept, and
            // 10 and 11 are appended.
            for (int i = Mathf.Min(start, m_start); i < Mathf.Max(start + count, m_start + m_count); i++)
            {
                if (i >= m_start && i < m_start + m_count)
                {
                    //destroy
                    if (i < start)
                    {
                        // Indices before the new start are visited first, so the front node is
                        // always the one for that index.
                        m_instances.First.Value.Destroy();
                        m_instances.RemoveFirst();
                    }
                    else if (i >= start + count)
                    {
                        // Each old index past the new end removes one node from the back. Visiting
                        // them in increasing order still removes the right count of nodes.
                        m_instances.Last.Value.Destroy();
                        m_instances.RemoveLast();
                    }
                }
                else if (i >= start && i < start + count)
                {
                    //create
                    if (i < m_start)
                    {
                        // New indices below the old start are created in increasing order, each
                        // inserted before the old first node. With old 5..9 and new 3..9, this
                        // gives 3, 4, 5.
                        var instance = m_create(i);
                        if (oldFirst != null)
                        {
                            m_instances.AddBefore(oldFirst, instance);
                        }
                        else
                        {
                            // No old first node means the list was empty, so appending in
                            // increasing order keeps index order.
                            m_instances.AddLast(instance);
                        }
                    }
                    else
                    {
                        // A new index at or past the old start lies beyond the old end, after
                        // every kept node, so it is appended.
                        var instance = m_create(i);
                        m_instances.AddLast(instance);
                    }
                }
            }

            // Stored only after the loop, because the loop compares against the old window.
            m_start = start;
            m_count = count;
        }

        #region IEnumerable
        public IEnumerator<(int, IUIElementInstance)> GetEnumerator()
        {
            // Indices are counted from the stored start, relying on the list holding nodes in
            // index order with no gaps.
            int index = m_start;
            var element = m_instances.First;
            while (element != null)
            {
                yield return (index, element.Value);
                element = element.Next;
                index++;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
