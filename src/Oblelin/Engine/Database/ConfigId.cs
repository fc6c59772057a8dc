/*
 * A 128-bit identifier for database objects, stored as two serializable longs. Create(Guid) packs
 * a Guid's 16 bytes into m_low and m_high, and ToString unpacks them in the same order, so an id
 * made from a Guid prints as that Guid. Equality, hashing and both operators look only at the two
 * halves, while ordering compares m_low before m_high. ConfigIdExtensions convert a Guid or a Guid
 * string.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Engine.Database
{
    [Serializable]
    public struct ConfigId : IComparable, IComparable<ConfigId>, IEquatable<ConfigId>
    {
        [SerializeField, HideInInspector, CreateProperty]
        public long m_high;

        [HideInInspector, CreateProperty, SerializeField]
        public long m_low;
        
        public override bool Equals(object obj)
        {
            if (obj is ConfigId other)
            {
                return m_high == other.m_high
                       && m_low == other.m_low;
            }

            return false;
        }
        
        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the two halves into one hash with a fixed seed and multiplier;
                // unchecked lets the overflow wrap instead of throwing.
                int hashCode = -1466551034;
                hashCode = hashCode * -1521134295 + m_high.GetHashCode();
                hashCode = hashCode * -1521134295 + m_low.GetHashCode();
                return hashCode;
            }
        }
        
        public static bool operator ==(ConfigId lhs, ConfigId rhs)
        {
            return lhs.m_low == rhs.m_low && lhs.m_high == rhs.m_high;
        }
        
        public static bool operator !=(ConfigId lhs, ConfigId rhs)
        {
            return lhs.m_low != rhs.m_low || !(lhs.m_high == rhs.m_high);
        }

        /// <summary>
        /// Writes m_low's bytes, least significant first, into slots 0-7 and m_high's into slots
        /// 8-15, which is the inverse of Create(Guid). For example, an m_low whose lowest byte is
        /// 0x2A puts 0x2A in slot 0, the Guid's first byte in ToByteArray order.
        /// </summary>
        public override string ToString()
        {
            byte[] gbytes = new byte[16];
            int bytes = 8;
            long half = m_low;
            int index;
            for (index = 0; index < bytes; ++index)
            {
                gbytes[index] = (byte) (half & byte.MaxValue);
                half >>= 8;
            }
            half = this.m_high;
            for (index = 0; index < bytes; ++index)
            {
                gbytes[index + bytes] = (byte) (half & byte.MaxValue);
                half >>= 8;
            }
            return new Guid(gbytes).ToString();
        }

        public static ConfigId Empty { get; } = new ConfigId
        {
            m_high = 0,
            m_low = 0
        };


        /// <summary>
        /// Sorts by m_low and uses m_high only to break ties.
        /// </summary>
        public int CompareTo(ConfigId other)
        {
            int result = this.m_low.CompareTo(other.m_low);
            if (result != 0)
                return result;
            return this.m_high.CompareTo(other.m_high);
        }

        public bool Equals(ConfigId other)
        {
            return this.m_high == other.m_high && this.m_low == other.m_low;
        }

        /// <summary>
        /// Anything that isn't a boxed ConfigId, null included, gives -1, so this id sorts before
        /// it.
        /// </summary>
        public int CompareTo(object obj)
        {
            ConfigId other;
            if (obj is ConfigId)
                other = (ConfigId) obj;
            else
                return -1;
            if (this.m_low.CompareTo(other.m_low) != 0)
                return this.m_low.CompareTo(other.m_low);
            return this.m_high.CompareTo(other.m_high);
        }
        
        public static ConfigId Create(Guid guid)
        {
            var guidBytes = guid.ToByteArray();

            long low = 0x0000000000000000L;
            long high = 0x0000000000000000L;
            
            for (int i = 0; i < guidBytes.Length / 2; i++)
            {
                // The cast to long happens before the shift, so shifts of 32 bits or more keep
                // their bits. For example, guidBytes[7] lands in bits 56-63, and a value of 0x80
                // or more there makes low negative.
                low = low | (long)guidBytes[i] << i * 8;
            }
            
            for (int i = 0; i < guidBytes.Length / 2; i++)
            {
                high = high | (long)guidBytes[i + 8] << i * 8;
            }
             
            return new ConfigId
            {
                m_low = low,
                m_high = high
            };
        }

        public static ConfigId CreateNew()
        {
            return Create(System.Guid.NewGuid());
        }
        
        /// <summary>
        /// Takes low first and high second, the reverse of the pointer overload below.
        /// </summary>
        public static ConfigId Create(long low, long high)
        {
            return new ConfigId
            {
                m_high = high,
                m_low = low
            };
        }
        
        /// <summary>
        /// Reads two consecutive longs: the first becomes m_high and the second m_low. The caller
        /// must pass a pointer to at least two readable longs.
        /// </summary>
        public static unsafe ConfigId Create(long* values)
        {
            return new ConfigId
            {
                m_high = *values,
                m_low = *(values + 1)
            };
        }
    }
    

    public static class ConfigIdExtensions
    {
        public static ConfigId ToConfigId(this Guid guid)
        {
            return ConfigId.Create(guid);
        }
        
        /// <summary>
        /// Guid.Parse throws ArgumentNullException for null and FormatException for text that isn't
        /// a Guid.
        /// </summary>
        public static ConfigId ToConfigId(this string guid)
        {
            return Guid.Parse(guid).ToConfigId();
        }
    }
}
