/*
 * Keeps its own list of items and, after each add, remove or move, raises the matching
 * notification through its Dispatcher, so listeners see the list already changed.
 */
using System.Collections.Generic;

namespace Oblelin.Engine.UI
{
    public class ListModel<TData>: IListModel<TData>
    {
        private List<TData> m_list;

        private IListModel<TData>.Dispatcher m_dispatcher = new IListModel<TData>.Dispatcher();
        public TData this[int index]
        {
            get { return m_list[index]; }
        }
        public int Count
        {
            get { return m_list.Count; }
        }

        public ListModel(IEnumerable<TData> source)
        {
            // Copies the source, so later changes to it do not reach this model.
            m_list = new List<TData>(source);
        }

        public void Register(IListModelListener<TData> listener, int priority)
        {
            m_dispatcher.Register(listener, priority);
        }
        public void Release(IListModelListener<TData> listener)
        {
            m_dispatcher.Release(listener);
        }
        public void Add(TData data)
        {
            m_list.Add(data);
            m_dispatcher.DispatchAdd(data);
        }
        public void Remove(int index)
        {
            // Read before removal so listeners get the removed item together with its old index.
            var data = m_list[index];
            m_list.RemoveAt(index);
            m_dispatcher.DispatchRemoved(data, index);
        }
        public void Move(int from, int to)
        {
            // to indexes the list after removal: [A,B,C] with Move(0,2) becomes [B,C] and then
            // [B,C,A].
            var data = m_list[from];
            m_list.RemoveAt(from);
            m_list.Insert(to,data);
            m_dispatcher.DispatchMoved(data,from,to);

        }
    }
}
