// Stand-in for Unity.Collections.NativeList<T>: a growable list; copies share one managed storage.
using System;
using System.Collections.Generic;

namespace Unity.Collections
{
    public struct NativeList<T> : INativeList<T>, IDisposable where T : struct
    {
        internal sealed class Data
        {
            public T[] Items;
            public int Length;

            public void SetCapacity(int capacity)
            {
                var items = new T[capacity];
                Array.Copy(Items, items, Length);
                NativePins.Unpin(Items);
                Items = items;
            }

            public void Reserve(int length)
            {
                if (length > Items.Length)
                {
                    SetCapacity(Math.Max(length, Items.Length * 2));
                }
            }
        }

        internal Data m_Data;

        public NativeList(Allocator allocator)
            : this(1, allocator)
        {
        }

        public NativeList(int initialCapacity, Allocator allocator)
        {
            m_Data = new Data { Items = new T[Math.Max(initialCapacity, 1)] };
        }

        public bool IsCreated => m_Data != null;

        public int Length => m_Data.Length;

        public bool IsEmpty => m_Data.Length == 0;

        public T this[int index]
        {
            get
            {
                CheckIndex(index);
                return m_Data.Items[index];
            }
            set
            {
                CheckIndex(index);
                m_Data.Items[index] = value;
            }
        }

        public void Add(in T value)
        {
            m_Data.Reserve(m_Data.Length + 1);
            m_Data.Items[m_Data.Length++] = value;
        }

        public void AddNoResize(T value)
        {
            CheckRoom(1);
            m_Data.Items[m_Data.Length++] = value;
        }

        public unsafe void AddRangeNoResize(void* ptr, int length)
        {
            CheckRoom(length);
            new ReadOnlySpan<T>(ptr, length).CopyTo(new Span<T>(m_Data.Items, m_Data.Length, length));
            m_Data.Length += length;
        }

        public void RemoveAtSwapBack(int index)
        {
            CheckIndex(index);
            int last = --m_Data.Length;
            m_Data.Items[index] = m_Data.Items[last];
        }

        public bool Contains(T value)
        {
            return Array.IndexOf(m_Data.Items, value, 0, m_Data.Length) >= 0;
        }

        public void Clear()
        {
            m_Data.Length = 0;
        }

        public void Sort<U>(U comparer) where U : IComparer<T>
        {
            Array.Sort(m_Data.Items, 0, m_Data.Length, comparer);
        }

        public void ResizeUninitialized(int length)
        {
            m_Data.Reserve(length);
            m_Data.Length = length;
        }

        public void CopyFrom(NativeList<T> other)
        {
            int length = other.m_Data.Length;
            ResizeUninitialized(length);
            Array.Copy(other.m_Data.Items, m_Data.Items, length);
        }

        public NativeArray<T> AsArray()
        {
            if (m_Data.Items.Length != m_Data.Length)
            {
                m_Data.SetCapacity(m_Data.Length);
            }
            return new NativeArray<T> { m_Buffer = m_Data.Items };
        }

        public void Dispose()
        {
            if (m_Data != null)
            {
                NativePins.Unpin(m_Data.Items);
                m_Data.Items = null;
                m_Data = null;
            }
        }

        private void CheckIndex(int index)
        {
            if ((uint)index >= (uint)m_Data.Length)
            {
                throw new IndexOutOfRangeException($"Index {index} is out of range of '{m_Data.Length}' Length.");
            }
        }

        private void CheckRoom(int count)
        {
            if (m_Data.Length + count > m_Data.Items.Length)
            {
                throw new InvalidOperationException("AddNoResize needs the list's capacity to hold the new elements.");
            }
        }

        public struct ParallelWriter
        {
            internal Data m_Data;

            public void AddNoResize(T value)
            {
                new NativeList<T> { m_Data = m_Data }.AddNoResize(value);
            }
        }
    }
}
