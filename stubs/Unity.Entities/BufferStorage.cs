// Stand-in for the memory behind a Unity.Entities.DynamicBuffer: one growable block of native memory per entity.
using System;
using System.Runtime.InteropServices;

namespace Unity.Entities
{
    internal sealed unsafe class BufferStorage
    {
        public IntPtr Data;
        public int ByteLength;
        int m_ByteCapacity;

        ~BufferStorage()
        {
            Marshal.FreeHGlobal(Data);
        }

        public void EnsureBytes(int bytes)
        {
            if (bytes <= m_ByteCapacity)
            {
                return;
            }
            var capacity = Math.Max(bytes, Math.Max(64, m_ByteCapacity * 2));
            Data = Data == IntPtr.Zero ? Marshal.AllocHGlobal(capacity) : Marshal.ReAllocHGlobal(Data, (IntPtr)capacity);
            new Span<byte>((byte*)Data + m_ByteCapacity, capacity - m_ByteCapacity).Clear();
            m_ByteCapacity = capacity;
        }

        public int ByteCapacity => m_ByteCapacity;

        public Span<T> Span<T>(int length) where T : struct
        {
            return new Span<T>((void*)Data, length);
        }

        public BufferStorage Clone()
        {
            var copy = new BufferStorage();
            copy.CopyFrom(this);
            return copy;
        }

        public void CopyFrom(BufferStorage other)
        {
            EnsureBytes(other.ByteLength);
            Buffer.MemoryCopy((void*)other.Data, (void*)Data, m_ByteCapacity, other.ByteLength);
            ByteLength = other.ByteLength;
        }
    }
}
