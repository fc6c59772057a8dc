/*
 * Stores each value twice, in a list kept in insertion order and in a key map. Add, Remove, Clear
 * and Replace update both, while the lookups read only the map.
 */
using System.Collections.Generic;

namespace Game.Combat.Scripts.Weapons_New
{
    public class IndexedCollection<T>
    {
        private List<T> m_values = new List<T>();
        private Dictionary<int, T> m_map = new Dictionary<int, T>();

        public T this[int key] => m_map[key];

        public IReadOnlyList<T> Values => m_values;

        public IReadOnlyDictionary<int, T> Map => m_map;

        public int Count => m_values.Count;

        public void Add(int key, T value)
        {
            m_values.Add(value);
            // A duplicate key throws here, after the value has already been appended to the list.
            m_map.Add(key, value);
        }

        public void Clear()
        {
            m_values.Clear();
            m_map.Clear();
        }

        public bool ContainsKey(int key) => m_map.ContainsKey(key);

        public bool Remove(int key)
        {
            if (!m_map.ContainsKey(key))
            {
                return false;
            }

            // List.Remove drops the first equal item, which matters only when one value is stored
            // under two keys.
            m_values.Remove(m_map[key]);
            m_map.Remove(key);

            return true;
        }

        public bool TryGetValue(int key, out T value) => m_map.TryGetValue(key, out value);

        public void Replace(int key, T value)
        {
            Remove(key);
            Add(key, value);
        }
    }
}
