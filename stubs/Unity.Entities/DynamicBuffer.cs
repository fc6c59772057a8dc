// Stand-in for Unity.Entities.DynamicBuffer<T>: a view of an entity's growable array of buffer elements.
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Collections;

namespace Unity.Entities
{
    public struct DynamicBuffer<T> : IEnumerable<T> where T : struct
    {
        internal BufferStorage<T> m_Storage;

        internal DynamicBuffer(BufferStorage<T> storage)
        {
            m_Storage = storage;
        }

        public bool IsCreated => m_Storage != null;

        public int Length
        {
            get => m_Storage.Length;
            set => ResizeUninitialized(value);
        }

        public int Capacity
        {
            get => m_Storage.Items.Length;
            set => m_Storage.EnsureCapacity(value);
        }

        public T this[int index]
        {
            get => ElementAt(index);
            set => ElementAt(index) = value;
        }

        public ref T ElementAt(int index)
        {
            if ((uint)index >= (uint)m_Storage.Length)
            {
                throw new IndexOutOfRangeException($"Index {index} is out of range in DynamicBuffer of '{m_Storage.Length}' Length.");
            }
            return ref m_Storage.Items[index];
        }

        public int Add(T element)
        {
            m_Storage.EnsureCapacity(m_Storage.Length + 1);
            m_Storage.Items[m_Storage.Length] = element;
            return m_Storage.Length++;
        }

        public void AddRange(NativeArray<T> elements)
        {
            foreach (var element in elements)
            {
                Add(element);
            }
        }

        public void Insert(int index, T element)
        {
            if ((uint)index > (uint)m_Storage.Length)
            {
                throw new IndexOutOfRangeException($"Index {index} is out of range in DynamicBuffer of '{m_Storage.Length}' Length.");
            }
            m_Storage.EnsureCapacity(m_Storage.Length + 1);
            Array.Copy(m_Storage.Items, index, m_Storage.Items, index + 1, m_Storage.Length - index);
            m_Storage.Items[index] = element;
            m_Storage.Length++;
        }

        public void RemoveAt(int index)
        {
            ElementAt(index);
            Array.Copy(m_Storage.Items, index + 1, m_Storage.Items, index, m_Storage.Length - index - 1);
            m_Storage.Items[--m_Storage.Length] = default;
        }

        public void RemoveAtSwapBack(int index)
        {
            ElementAt(index);
            m_Storage.Items[index] = m_Storage.Items[--m_Storage.Length];
            m_Storage.Items[m_Storage.Length] = default;
        }

        public void Clear()
        {
            Array.Clear(m_Storage.Items, 0, m_Storage.Length);
            m_Storage.Length = 0;
        }

        public void ResizeUninitialized(int length)
        {
            m_Storage.EnsureCapacity(length);
            if (length < m_Storage.Length)
            {
                Array.Clear(m_Storage.Items, length, m_Storage.Length - length);
            }
            m_Storage.Length = length;
        }

        public void EnsureCapacity(int length)
        {
            m_Storage.EnsureCapacity(length);
        }

        public NativeArray<T> ToNativeArray(Allocator allocator)
        {
            var items = new T[m_Storage.Length];
            Array.Copy(m_Storage.Items, items, items.Length);
            return new NativeArray<T> { m_Buffer = items };
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (var i = 0; i < m_Storage.Length; i++)
            {
                yield return m_Storage.Items[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
