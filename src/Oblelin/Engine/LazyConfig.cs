/*
 * Serializable reference to a database object stored as its ConfigId, resolving the object through
 * ObjectDatabase on first read of Value and caching it in a non-serialized field. Equality and
 * hashing use only the id, so two references compare equal whether or not either has loaded its
 * object.
 */
using System;
using Oblelin.Engine.Database;
using Unity.Properties;
using UnityEngine;


namespace Oblelin.Engine
{
    [Serializable]
    public struct LazyConfig
    {
        [SerializeField, DatabaseId] private ConfigId m_id;
        [NonSerialized, DontCreateProperty] private DatabaseObject m_value;

        public ConfigId Id => m_id;

        public DatabaseObject Value
        {
            get
            {
                // Looked up only when nothing is cached and the id is not Empty; a lookup that
                // yields null is repeated on the next read. Being a struct, the cache lives only
                // in the copy whose getter ran.
                if (m_value == null && m_id != ConfigId.Empty)
                {
                    m_value = ObjectDatabase.Instance.GetObject(m_id);
                }

                return m_value;
            }
            set
            {
                m_value = value;
                // Assigning null clears the id to Empty, which makes IsNull true.
                m_id = value == null ? ConfigId.Empty : value.Id;
            }
        }

        public TConfig Get<TConfig>() where TConfig : DatabaseObject
        {
            return (TConfig) Value;
        }

        public override bool Equals(object obj)
        {
            if (obj is LazyConfig lzc)
            {
                return m_id == lzc.m_id;
            }

            return false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 535598186;
                hashCode = hashCode * -1521134295 + m_id.GetHashCode();
                return hashCode;
            }
        }

        public bool IsNull => m_id == ConfigId.Empty;

        public static bool operator ==(LazyConfig first, LazyConfig second) => first.m_id == second.m_id;

        public static bool operator !=(LazyConfig first, LazyConfig second) => first.m_id != second.m_id;

        public static bool operator ==(LazyConfig first, DatabaseObject second) => 
            first.m_id == (second == null ? ConfigId.Empty : second.Id);

        public static bool operator !=(LazyConfig first, DatabaseObject second) =>
            first.m_id != (second == null ? ConfigId.Empty : second.Id);

        /// <summary>
        /// Caches the given object, so Value returns it without a database lookup.
        /// </summary>
        public static implicit operator LazyConfig(DatabaseObject config) => new LazyConfig
        {
            m_id = config.Id,
            m_value = config
        };
    }
}
