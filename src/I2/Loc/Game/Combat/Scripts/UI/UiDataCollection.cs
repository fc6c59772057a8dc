/*
 * A serializable list of polymorphic UiData entries, with a key lookup built from it.
 * OnBeforeSerialize drops null entries and refills m_keys. OnAfterDeserialize rebuilds the map,
 * grouping entries that share a key into one list in list order. The map reflects only the last
 * deserialization, not later edits to the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc.Game.Combat.Scripts.UI
{
    [Serializable]
    public class UiDataCollection : ISerializationCallbackReceiver
    {
        [SerializeReference]
        private List<UiData>  m_data = new List<UiData>();

        [HideInInspector]
        [SerializeField]
        private List<UiDataKey> m_keys = new List<UiDataKey>();
        private Dictionary<UiDataKey, List<UiData>> m_map = new Dictionary<UiDataKey, List<UiData>>();

        public IReadOnlyList<UiDataKey>   Keys        => m_keys;

        /// <summary>
        /// Throws KeyNotFoundException for an absent key, whereas GetFirst returns null instead.
        /// </summary>
        public IReadOnlyList<UiData>      Get(UiDataKey key) => m_map[key];

        public UiData Get(int index) => m_data[index];

        public bool ContainsKey(UiDataKey key) { return m_map.ContainsKey(key); }

        public UiData GetFirst(UiDataKey key)
        {
            if (ContainsKey(key))
                return m_map[key][0];

            return null;
        }

        public void OnBeforeSerialize()
        {
            m_keys.Clear();

            // Runs backwards so RemoveAt is safe, which leaves m_keys reversed: entries A then B
            // give keys B, A.
            for (int i = m_data.Count - 1; i >= 0; i--)
            {
                var data = m_data[i];
                if(data == null)
                    m_data.RemoveAt(i);
                else
                    m_keys.Add(data.Key);
            }
        }

        public void OnAfterDeserialize()
        {
            m_map.Clear();

            foreach (var data in m_data)
            {
                if (data == null)
                    continue;
                if (m_map.ContainsKey(data.Key))
                    m_map[data.Key].Add(data);
                else
                    m_map[data.Key] = new List<UiData> { data };
            }
        }
    }
}
