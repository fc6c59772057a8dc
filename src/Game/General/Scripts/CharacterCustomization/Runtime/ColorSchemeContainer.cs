using System;
using System.Collections.Generic;
using Oblelin.Game.CharacterCustomization;
using UnityEngine;

namespace Game.General.Scripts.CharacterCustomization.Runtime
{
    /// <summary>
    /// Keeps a serialized list of per-part color schemes and a dictionary keyed by part type,
    /// rebuilt from the list after Unity deserializes the object.
    /// </summary>
    [Serializable]
    public sealed class ColorSchemeContainer : ISerializationCallbackReceiver
    {
        public CustomizationColorScheme this[CustomizationPartType type]
        {
            // Throws KeyNotFoundException when the type has no entry; check Contains first.
            get => m_schemes[type].ColorScheme;
            set
            {
                // A new type is added to both the dictionary and the serialized list, so it is
                // kept across serialize/deserialize cycles, counted by Length and reachable
                // through GetAtIndex.
                if (!m_schemes.ContainsKey(type))
                {
                    Data data = new Data
                    {
                        Type = type,
                        ColorScheme = value
                    };

                    m_schemes.Add(type, data);
                    m_data.Add(data);
                    return;
                }

                m_schemes[type].ColorScheme = value;
            }
        }

        /// <summary>
        /// Counts the serialized list, which Set and Remove keep in step with the dictionary.
        /// </summary>
        public int Length => m_data.Count;

        [SerializeField]
        private List<Data> m_data = new List<Data>();
        private Dictionary<CustomizationPartType, Data> m_schemes = new Dictionary<CustomizationPartType, Data>();

        public void Set(CustomizationPartType type, CustomizationColorScheme value)
        {
            this[type] = value;
        }

        public CustomizationColorScheme Get(CustomizationPartType type)
        {
            return this[type];
        }

        public Tuple<CustomizationPartType, CustomizationColorScheme> GetAtIndex(int index)
        {
            Data data = m_data[index];
            return new Tuple<CustomizationPartType, CustomizationColorScheme>(data.Type, data.ColorScheme);
        }

        public void Clear()
        {
            m_data.Clear();
            m_schemes.Clear();
        }

        public void Remove(CustomizationPartType type)
        {
            // Removes from both the dictionary and the serialized list.
            if (m_schemes.TryGetValue(type, out Data data))
            {
                m_data.Remove(data);
            }
            m_schemes.Remove(type);
        }

        public bool Contains(CustomizationPartType type)
        {
            return m_schemes.ContainsKey(type);
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize() { }
        /// <summary>
        /// Rebuilds the lookup from the list each load. Of two list entries with the same type the
        /// last one wins.
        /// </summary>
        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            m_schemes.Clear();

            foreach (Data data in m_data)
            {
                m_schemes[data.Type] = data;
            }
        }

        [Serializable]
        private class Data
        {
            [SerializeField]
            private CustomizationPartType m_type;
            [SerializeField]
            private CustomizationColorScheme m_colorScheme;

            public CustomizationPartType Type
            {
                get => m_type;
                set => m_type = value;
            }

            public CustomizationColorScheme ColorScheme
            {
                get => m_colorScheme;
                set => m_colorScheme = value;
            }
        }
    }
}
