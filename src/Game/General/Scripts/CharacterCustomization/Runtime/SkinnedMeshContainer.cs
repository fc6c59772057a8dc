/*
 * Read-only lookup from part type to the skinned mesh renderer for that part, rebuilt from a
 * serialized list each time the object is loaded. Only deserialization fills it; the class offers
 * no way to add or remove entries at runtime.
 */
using System;
using System.Collections.Generic;
using Oblelin.Game.CharacterCustomization;
using UnityEngine;

namespace Game.General.Scripts.CharacterCustomization.Runtime
{
    [Serializable]
    public sealed class SkinnedMeshContainer : ISerializationCallbackReceiver
    {
        [Serializable]
        private class Data
        {
            [SerializeField]
            private CustomizationPartType m_type;
            [SerializeField]
            private SkinnedMeshRenderer m_renderer;

            public CustomizationPartType Type => m_type;
            public SkinnedMeshRenderer Renderer => m_renderer;
        }

        [SerializeField]
        private List<Data> m_data = new List<Data>();

        private Dictionary<CustomizationPartType, SkinnedMeshRenderer> m_renderers = new Dictionary<CustomizationPartType, SkinnedMeshRenderer>();

        public IReadOnlyDictionary<CustomizationPartType, SkinnedMeshRenderer> Renderers => m_renderers;
        public SkinnedMeshRenderer this[CustomizationPartType type] => m_renderers[type];

        public bool Contains(CustomizationPartType type)
        {
            return m_renderers.ContainsKey(type);
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize() { }

        private void BuildRenderers()
        {
            m_renderers.Clear();

            foreach (Data data in m_data)
            {
                // Dictionary.Add throws on a repeated type, so the serialized list must hold each
                // type at most once, unlike the other containers, where the last entry wins.
                m_renderers.Add(data.Type, data.Renderer);
            }
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            BuildRenderers();
        }
    }
}
