/*
 * Maps each part type to one part config for a gender. Entries live in a serialized list, and a
 * dictionary rebuilt after each load gives lookup by type. The indexer, Set and Remove update
 * both, so Length and GetAtIndex stay consistent with Contains and Get. The container's gender is
 * copied into each entry when that entry is first added.
 */
using System;
using System.Collections.Generic;
using Oblelin.Game.CharacterCustomization;
using UnityEngine;

namespace Game.General.Scripts.CharacterCustomization.Runtime
{
    [Serializable]
    public sealed class CustomizationContainer : ISerializationCallbackReceiver
    {
        [Serializable]
        private class Data
        {
            [SerializeField]
            private CustomizationPartType m_type;
            [SerializeField]
            private CustomizationPartConfig m_config;
            /// <summary>
            /// Written once, when the indexer creates the entry; changing the container's Gender
            /// later leaves existing entries as they were.
            /// </summary>
            [HideInInspector, SerializeField]
            private Gender m_gender;

            private string Title => m_type.ToString();

            public Gender Gender
            {
                get => m_gender;
                set => m_gender = value;
            }

            public CustomizationPartType Type
            {
                get => m_type;
                set => m_type = value;
            }

            public CustomizationPartConfig Config
            {
                get => m_config;
                set => m_config = value;
            }
        }

        [SerializeField, HideInInspector]
        private Gender m_gender;
        [SerializeField]
        private List<Data> m_data = new List<Data>();
        private Dictionary<CustomizationPartType, Data> m_configs = new Dictionary<CustomizationPartType, Data>();

        public int Length => m_data.Count;

        /// <summary>
        /// The index follows the serialized list order, which is insertion order for entries added
        /// at runtime; an out-of-range index throws.
        /// </summary>
        public Tuple<CustomizationPartType, CustomizationPartConfig> GetAtIndex(int index)
        {
            Data data = m_data[index];
            return new Tuple<CustomizationPartType, CustomizationPartConfig>(data.Type, data.Config);
        }

        public CustomizationPartConfig this[CustomizationPartType type]
        {
            // Throws KeyNotFoundException for an absent type, so call Contains first when the type
            // may be missing.
            get => m_configs[type].Config;
            set
            {
                // New entries go into both the dictionary and the serialized list.
                if (!m_configs.ContainsKey(type))
                {
                    Data data = new Data
                    {
                        Type = type,
                        Gender = m_gender,
                        Config = value
                    };

                    m_configs.Add(type, data);
                    m_data.Add(data);
                    return;
                }

                // Replacing an existing entry keeps its original Type and Gender and only swaps
                // the config.
                m_configs[type].Config = value;
            }
        }

        public Gender Gender
        {
            get => m_gender;
            set => m_gender = value;
        }

        public void Set(CustomizationPartConfig value)
        {
            // The key comes from the config's own Type, so value must not be null.
            this[value.Type] = value;
        }

        public CustomizationPartConfig Get(CustomizationPartType type)
        {
            return this[type];
        }

        public void Clear()
        {
            m_data.Clear();
            m_configs.Clear();
        }

        public void Remove(CustomizationPartType type)
        {
            // Removes the entry from both the dictionary and the serialized list.
            m_configs.Remove(type);
            // RemoveAll drops every list entry of that type, including duplicates that the
            // dictionary collapsed into one during loading.
            m_data.RemoveAll(d => d.Type == type);
        }

        public bool Contains(CustomizationPartType type)
        {
            return m_configs.ContainsKey(type);
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize() { }
        /// <summary>
        /// For duplicate types in the serialized list the last entry wins.
        /// </summary>
        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            m_configs.Clear();

            foreach (Data customizationPartData in m_data)
            {
                m_configs[customizationPartData.Type] = customizationPartData;
            }
        }
    }
}
