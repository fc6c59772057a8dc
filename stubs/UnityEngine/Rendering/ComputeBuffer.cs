// Stand-in for UnityEngine.ComputeBuffer: a GPU buffer kept in memory, so data set on it reads back unchanged.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public sealed class ComputeBuffer : IDisposable
    {
        private readonly byte[] m_Data;

        /// <summary>
        /// Count and stride are not checked and the buffer type is ignored, whereas Unity throws an
        /// ArgumentException when count or stride is zero or less.
        /// </summary>
        public ComputeBuffer(int count, int stride, ComputeBufferType type = ComputeBufferType.Default)
        {
            this.count = count;
            this.stride = stride;
            m_Data = new byte[count * stride];
        }

        public int count { get; }
        public int stride { get; }

        public void SetData<T>(T[] data) where T : struct => Write(data, 0, 0, data.Length);

        public void SetData<T>(List<T> data) where T : struct => Write(data.ToArray(), 0, 0, data.Count);

        public void SetData<T>(List<T> data, int managedBufferStartIndex, int computeBufferStartIndex, int count) where T : struct
        {
            Write(data.ToArray(), managedBufferStartIndex, computeBufferStartIndex, count);
        }

        public void GetData<T>(T[] data) where T : struct
        {
            Span<byte> target = MemoryMarshal.AsBytes(data.AsSpan());
            int length = Math.Min(target.Length, m_Data.Length);
            m_Data.AsSpan(0, length).CopyTo(target);
        }

        /// <summary>
        /// Frees nothing, so the data stays readable after disposal, whereas Unity releases the GPU
        /// buffer.
        /// </summary>
        public void Dispose()
        {
        }

        private void Write<T>(T[] data, int start, int bufferStart, int length) where T : struct
        {
            ReadOnlySpan<byte> source = MemoryMarshal.AsBytes(data.AsSpan(start, length));
            int offset = bufferStart * stride;
            source.Slice(0, Math.Min(source.Length, m_Data.Length - offset)).CopyTo(m_Data.AsSpan(offset));
        }
    }
}
