// Stand-in for Unity.Entities.DynamicBuffer<T>: a view of an entity's growable array of buffer elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Unity.Collections;

namespace Unity.Entities
{
    public unsafe struct DynamicBuffer<T> : IEnumerable<T> where T : struct
    {
        static readonly int s_Size = MemoryMarshal.AsBytes(new T[1].AsSpan()).Length;

        internal BufferStorage m_Storage;

        internal DynamicBuffer(BufferStorage storage)
        {
            m_Storage = storage;
        }

        Span<T> Items => m_Storage.Span<T>(Length);

        public bool IsCreated => m_Storage != null;

        public bool IsEmpty => Length == 0;

        public int Length
        {
            get => m_Storage.ByteLength / s_Size;
            set => ResizeUninitialized(value);
        }

        public int Capacity
        {
            get => m_Storage.ByteCapacity / s_Size;
            set => EnsureCapacity(value);
        }

        public T this[int index]
        {
            get => ElementAt(index);
            set => ElementAt(index) = value;
        }

        public ref T ElementAt(int index)
        {
            if ((uint)index >= (uint)Length)
            {
                throw new IndexOutOfRangeException($"Index {index} is out of range in DynamicBuffer of '{Length}' Length.");
            }
            return ref Items[index];
        }

        public int Add(T element)
        {
            var index = Length;
            ResizeUninitialized(index + 1);
            Items[index] = element;
            return index;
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
            var length = Length;
            if ((uint)index > (uint)length)
            {
                throw new IndexOutOfRangeException($"Index {index} is out of range in DynamicBuffer of '{length}' Length.");
            }
            ResizeUninitialized(length + 1);
            var items = Items;
            items.Slice(index, length - index).CopyTo(items.Slice(index + 1));
            items[index] = element;
        }

        public void RemoveAt(int index)
        {
            ElementAt(index);
            var items = Items;
            items.Slice(index + 1).CopyTo(items.Slice(index));
            ResizeUninitialized(items.Length - 1);
        }

        public void RemoveAtSwapBack(int index)
        {
            ElementAt(index);
            var items = Items;
            items[index] = items[items.Length - 1];
            ResizeUninitialized(items.Length - 1);
        }

        public void Clear()
        {
            ResizeUninitialized(0);
        }

        public void ResizeUninitialized(int length)
        {
            var old = m_Storage.ByteLength;
            m_Storage.EnsureBytes(length * s_Size);
            m_Storage.ByteLength = length * s_Size;
            if (m_Storage.ByteLength < old)
            {
                new Span<byte>((byte*)m_Storage.Data + m_Storage.ByteLength, old - m_Storage.ByteLength).Clear();
            }
        }

        public void EnsureCapacity(int length)
        {
            m_Storage.EnsureBytes(length * s_Size);
        }

        public DynamicBuffer<U> Reinterpret<U>() where U : struct
        {
            return new DynamicBuffer<U>(m_Storage);
        }

        public void* GetUnsafePtr()
        {
            return (void*)m_Storage.Data;
        }

        public NativeArray<T> AsNativeArray()
        {
            return ToNativeArray(Allocator.Temp);
        }

        public NativeArray<T> ToNativeArray(Allocator allocator)
        {
            return new NativeArray<T> { m_Buffer = Items.ToArray() };
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (var i = 0; i < Length; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
