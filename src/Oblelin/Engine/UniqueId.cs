/*
 * Wraps a ConfigId as a serializable identifier and delegates equality, hashing, ordering and
 * string form to that value. New ids come from ConfigId.CreateNew. Parse builds an id from a GUID
 * string through ToConfigId.
 */
using System;
using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Engine
{
    [Serializable]
    public struct UniqueId : IComparable<UniqueId>, IEquatable<UniqueId>, ICloneable
    {
        /// <summary>
        /// Created once; any id whose value equals ConfigId.Empty compares equal to it.
        /// </summary>
        public static UniqueId Empty { get; } = new UniqueId
        {
            m_value = ConfigId.Empty,
        };

        [SerializeField] private ConfigId m_value;

        public static UniqueId CreateNew()
        {
            var id = new UniqueId
            {
                m_value = ConfigId.CreateNew()
            };
            return id;
        }

        public override bool Equals(object obj)
        {
            if (obj is UniqueId id)
            {
                return m_value == id.m_value;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return m_value.GetHashCode();
        }

        public override string ToString()
        {
            return m_value.ToString();
        }

        public static bool operator ==(UniqueId lhs, UniqueId rhs)
        {
            return lhs.m_value == rhs.m_value;
        }

        public static bool operator !=(UniqueId lhs, UniqueId rhs)
        {
            return lhs.m_value != rhs.m_value;
        }

        /// <summary>
        /// Guid.Parse throws FormatException for text that is not a GUID and ArgumentNullException
        /// for null.
        /// </summary>
        public static UniqueId Parse(string input)
        {
            var id = new UniqueId
            {
                m_value = Guid.Parse(input).ToConfigId()
            };
            return id;
        }

        public int CompareTo(UniqueId other)
        {
            return m_value.CompareTo(other.m_value);
        }

        public bool Equals(UniqueId other)
        {
            return m_value.Equals(other.m_value);
        }

        /// <summary>
        /// Returns a boxed copy; plain assignment of a UniqueId already copies its value.
        /// </summary>
        public object Clone()
        {
            return new UniqueId
            {
                m_value = m_value
            };
        }
    }
}
