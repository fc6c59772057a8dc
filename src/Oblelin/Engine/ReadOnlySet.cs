using System.Collections;
using System.Collections.Generic;

namespace Oblelin.Engine
{
    /// <summary>
    /// A read-only view of a set; changes to the set show through.
    /// </summary>
    public class ReadOnlySet<T> : IReadOnlyCollection<T>
    {
        private readonly ISet<T> m_set;

        public ReadOnlySet(ISet<T> set)
        {
            m_set = set;
        }

        public int Count => m_set.Count;

        public bool Contains(T item) => m_set.Contains(item);

        public IEnumerator<T> GetEnumerator() => m_set.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
