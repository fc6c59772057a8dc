// Stand-in for Unity.Serialization.Json's reference table: objects met more than once are written once and then by id.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Unity.Serialization.Json
{
    internal sealed class SerializedReferences
    {
        private readonly HashSet<object> m_Seen = new HashSet<object>(ReferenceComparer.Instance);
        private readonly HashSet<object> m_Shared = new HashSet<object>(ReferenceComparer.Instance);
        private readonly Dictionary<object, int> m_Ids = new Dictionary<object, int>(ReferenceComparer.Instance);
        private readonly Dictionary<int, object> m_Objects = new Dictionary<int, object>();

        public SerializedReferences()
        {
        }

        internal void Clear()
        {
            m_Seen.Clear();
            m_Shared.Clear();
            m_Ids.Clear();
            m_Objects.Clear();
        }

        internal bool AddSeen(object value)
        {
            if (m_Seen.Add(value))
            {
                return true;
            }
            m_Shared.Add(value);
            return false;
        }

        internal bool IsShared(object value)
        {
            return m_Shared.Contains(value);
        }

        internal bool TryGetId(object value, out int id)
        {
            return m_Ids.TryGetValue(value, out id);
        }

        internal int AddId(object value)
        {
            var id = m_Ids.Count;
            m_Ids.Add(value, id);
            return id;
        }

        internal void AddObject(int id, object value)
        {
            m_Objects[id] = value;
        }

        internal object GetObject(int id)
        {
            return m_Objects[id];
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
