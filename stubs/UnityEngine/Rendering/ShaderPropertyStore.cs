// Stand-in helper for shader property values (materials, property blocks, globals, compute shaders), kept by property id.
using System.Collections.Generic;

namespace UnityEngine
{
    [System.Serializable]
    internal sealed class ShaderPropertyStore
    {
        private readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

        public void Set(int id, object value)
        {
            m_Values[id] = value;
        }

        public T Get<T>(int id)
        {
            return m_Values.TryGetValue(id, out object value) && value is T typed ? typed : default;
        }

        public bool Has<T>(int id)
        {
            return m_Values.TryGetValue(id, out object value) && value is T;
        }

        public void CopyFrom(ShaderPropertyStore other)
        {
            foreach (KeyValuePair<int, object> pair in other.m_Values)
            {
                m_Values[pair.Key] = pair.Value;
            }
        }
    }
}
