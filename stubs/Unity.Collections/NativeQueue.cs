// Stand-in for Unity.Collections.NativeQueue<T>: a first-in first-out queue; copies share one managed storage.
using System;
using System.Collections.Generic;

namespace Unity.Collections
{
    public struct NativeQueue<T> : IDisposable where T : struct
    {
        private Queue<T> m_Queue;

        /// <summary>
        /// The allocator argument is ignored in this stub, which always keeps its items in a
        /// managed queue; Unity allocates the queue's storage with the given allocator.
        /// </summary>
        public NativeQueue(Allocator allocator)
        {
            m_Queue = new Queue<T>();
        }

        public bool IsCreated => m_Queue != null;

        public int Count => m_Queue.Count;

        public void Enqueue(T value)
        {
            m_Queue.Enqueue(value);
        }

        public T Dequeue()
        {
            return m_Queue.Dequeue();
        }

        public void Clear()
        {
            m_Queue.Clear();
        }

        public void Dispose()
        {
            m_Queue = null;
        }
    }
}
