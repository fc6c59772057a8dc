// Stand-in for JacksonDunstan.NativeCollections.NativeHashSet: a set of unmanaged values owned by its creator.
using System;
using System.Collections.Generic;
using Unity.Collections;

namespace JacksonDunstan.NativeCollections
{
    public struct NativeHashSet<T> : IDisposable where T : struct, IEquatable<T>
    {
        private HashSet<T> m_Set;

        /// <summary>
        /// Capacity and allocator are ignored; the real set allocates native memory with them.
        /// </summary>
        public NativeHashSet(int capacity, Allocator allocator)
        {
            m_Set = new HashSet<T>();
        }

        public bool TryAdd(T item)
        {
            return m_Set.Add(item);
        }

        public bool Contains(T item)
        {
            return m_Set.Contains(item);
        }

        public void Dispose()
        {
            m_Set = null;
        }
    }
}
