/*
 * Base for database entries: an Odin-serialized ScriptableObject identified by a serialized
 * ConfigId. Equality, hashing and both operators depend on that id alone, so two distinct assets
 * that share an id compare equal. DatabaseObjectState holds the enabled flag that ObjectDatabase
 * keeps per id.
 */
using Oblelin.Engine.Database;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Engine.Database
{
    public abstract class DatabaseObject : SerializedScriptableObject, IDatabaseObject
    {
        public ConfigId Id => m_id;

        public override bool Equals(object other)
        {
            var o = other as DatabaseObject;
            if (ReferenceEquals(o, null))
                return false;
            
            return o.m_id == this.m_id;
        }
        
        public override int GetHashCode()
        {
            return m_id.GetHashCode();
        }
        
        /// <summary>
        /// When both operands are typed as DatabaseObject, this operator is chosen over
        /// UnityEngine.Object's. Its null checks use ReferenceEquals, so only a C# null reference
        /// counts as null here.
        /// </summary>
        public static bool operator ==(DatabaseObject first, DatabaseObject second)
        {
            if (ReferenceEquals(first, second))
                return true;
            
            if (ReferenceEquals(first, null) || ReferenceEquals(second, null))
                return false;
            
            return first.m_id == second.m_id;
        }
            
        public static bool operator !=(DatabaseObject first, DatabaseObject second)
        {
            // Exactly one null operand gives true and two nulls give false; otherwise the ids
            // decide.
            var first_isnull = ReferenceEquals(first, null);
            var second_isnull = ReferenceEquals(second, null);
            if (first_isnull != second_isnull)
                return true;

            if (first_isnull && second_isnull)
                return false;
            
            return first.m_id != second.m_id;
        }
        
        public override string ToString()
        {
            return $"{name} {Id}";
        }
        
        [SerializeField]
        private ConfigId m_id;
    }

            
    [System.Serializable]
    internal class DatabaseObjectState
    {
        [OdinSerialize]
        public bool IsEnabled { get; set; }
    }
}
