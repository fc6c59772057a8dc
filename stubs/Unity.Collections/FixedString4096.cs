// Stand-in for Unity.Collections.FixedString4096: UTF-8 text stored inline in 4096 bytes, usable in unmanaged data.
using System;
using System.Text;

namespace Unity.Collections
{
    public unsafe struct FixedString4096 : IEquatable<FixedString4096>
    {
        private const int k_Capacity = 4093;

        private ushort m_Length;
        private fixed byte m_Bytes[4094];

        public FixedString4096(string source)
        {
            m_Length = 0;
            int length = Encoding.UTF8.GetByteCount(source);
            if (length > k_Capacity)
            {
                throw new ArgumentException($"A string of {length} UTF-8 bytes does not fit in FixedString4096 ({k_Capacity} bytes).");
            }
            fixed (char* chars = source)
            fixed (byte* bytes = m_Bytes)
            {
                Encoding.UTF8.GetBytes(chars, source.Length, bytes, k_Capacity);
            }
            m_Length = (ushort)length;
        }

        public static implicit operator FixedString4096(string source) => new FixedString4096(source);

        public override string ToString()
        {
            fixed (byte* bytes = m_Bytes)
            {
                return Encoding.UTF8.GetString(bytes, m_Length);
            }
        }

        public bool Equals(FixedString4096 other)
        {
            fixed (byte* bytes = m_Bytes)
            {
                return m_Length == other.m_Length && new ReadOnlySpan<byte>(bytes, m_Length).SequenceEqual(new ReadOnlySpan<byte>(other.m_Bytes, m_Length));
            }
        }

        public override bool Equals(object obj) => obj is FixedString4096 other && Equals(other);

        public override int GetHashCode() => ToString().GetHashCode();
    }
}
