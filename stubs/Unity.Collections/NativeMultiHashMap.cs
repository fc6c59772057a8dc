// Stand-in for Unity.Collections.NativeMultiHashMap<TKey, TValue>: several values per key; copies share one managed storage.
using System;
using System.Collections.Generic;

namespace Unity.Collections
{
    public struct NativeMultiHashMap<TKey, TValue> : IDisposable
        where TKey : struct, IEquatable<TKey>
        where TValue : struct
    {
        private Dictionary<TKey, List<TValue>> m_Map;

        public NativeMultiHashMap(int capacity, Allocator allocator)
        {
            m_Map = new Dictionary<TKey, List<TValue>>(capacity);
        }

        public bool IsCreated => m_Map != null;

        public void Add(TKey key, TValue item)
        {
            if (!m_Map.TryGetValue(key, out List<TValue> values))
            {
                values = new List<TValue>();
                m_Map.Add(key, values);
            }
            values.Add(item);
        }

        public bool TryGetFirstValue(TKey key, out TValue item, out NativeMultiHashMapIterator<TKey> it)
        {
            it = new NativeMultiHashMapIterator<TKey> { key = key, index = -1 };
            return TryGetNextValue(out item, ref it);
        }

        public bool TryGetNextValue(out TValue item, ref NativeMultiHashMapIterator<TKey> it)
        {
            if (m_Map.TryGetValue(it.key, out List<TValue> values) && it.index + 1 < values.Count)
            {
                item = values[++it.index];
                return true;
            }
            item = default;
            return false;
        }

        public void Clear()
        {
            m_Map.Clear();
        }

        public ParallelWriter AsParallelWriter()
        {
            return new ParallelWriter { m_Writer = this };
        }

        public void Dispose()
        {
            m_Map = null;
        }

        public struct ParallelWriter
        {
            internal NativeMultiHashMap<TKey, TValue> m_Writer;

            public void Add(TKey key, TValue item)
            {
                lock (m_Writer.m_Map)
                {
                    m_Writer.Add(key, item);
                }
            }
        }
    }

    public struct NativeMultiHashMapIterator<TKey> where TKey : struct
    {
        internal TKey key;
        internal int index;
    }
}
