/*
 * Serializable handle for a System.Type that saves only the type's ToString text.
 * OnAfterDeserialize restores Type through NTypeDataCache.GetType, and an empty saved name leaves
 * Type null.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime
{
    [Serializable]
    public struct NTypeInfo : ISerializationCallbackReceiver
    {
        [SerializeField]
        [HideInInspector]
        private string m_name;

        public string Name => m_name;
        
        public Type Type { get; private set; }

        public NTypeInfo(Type type)
        {
            m_name  = type.ToString();
            Type    = type;
        }
        
        public void OnBeforeSerialize()
        {
            return;
        }

        public void OnAfterDeserialize()
        {
            if (string.IsNullOrEmpty(m_name))
            {
                return;
            }

            Type = NTypeDataCache.GetType(m_name);
        }
    }
}
