/*
 * Declares an indexed list whose changes are announced to registered listeners, and a nested
 * Dispatcher that implementations own to do the announcing. Listeners are kept in a SortedList
 * keyed by priority and are notified in ascending key order on each add, remove or move.
 */
using System;
using System.Collections.Generic;

namespace Oblelin.Engine.UI
{
    public interface IListModel<TData> : IListModel, IReorderable
    {
        TData this[int index] { get; }
        void Register(IListModelListener<TData> listener, int priority);
        void Release(IListModelListener<TData> listener);

        public class Dispatcher
        {
            public void Register(IListModelListener<TData> listener, int priority)
            {
                // SortedList.Add throws ArgumentException if the priority is already taken, so
                // each priority holds one listener per dispatcher.
                m_listeners.Add(priority, listener);
            }
            public void Release(IListModelListener<TData> listener)
            {
                // Matches by reference and removes only the first hit; releasing a listener that
                // was never registered does nothing.
                for (int i = 0; i < m_listeners.Values.Count; i++)
                {
                    if (m_listeners.Values[i] == listener)
                    {
                        m_listeners.RemoveAt(i);
                        return;
                    }
                }
            }

            private SortedList<int, IListModelListener<TData>> m_listeners = new SortedList<int, IListModelListener<TData>>();
            private void Dispatch(Action<IListModelListener<TData>> listener)
            {
                for (int i = 0; i < m_listeners.Values.Count; i++)
                {
                    listener(m_listeners.Values[i]);
                }
            }

            public void DispatchAdd(TData data) => Dispatch(listener => listener.OnAdded(data));
            public void DispatchRemoved(TData data, int index) => Dispatch(listener => listener.OnRemoved(data, index));
            public void DispatchMoved(TData data, int from, int to) => Dispatch(listener => listener.OnMoved(data, from, to));
        }
    }
}
