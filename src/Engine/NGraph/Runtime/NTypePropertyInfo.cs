/*
 * Serializable handle for a property. It saves the property's ToString text and the given type's
 * name. After deserialization it resolves the type by name and asks NTypeDataCache.GetProperty for
 * the property. That lookup only holds readable properties tagged NPropertyAttribute on subject
 * classes, and any other name throws KeyNotFoundException.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Engine.NGraph.Runtime
{
    [Serializable]
    public struct NTypePropertyInfo : ISerializationCallbackReceiver
    {
        [SerializeField]
        [HideInInspector]
        private string m_name;

        [SerializeField]
        [HideInInspector]
        private string m_type;

        public string PropertyName => m_name;

        public string TypeName => m_type;

        public PropertyInfo Property { get; set; }

        public NTypePropertyInfo(PropertyInfo property, Type type)
        {
            m_name      = property.ToString();
            m_type      = type.ToString();
            
            Property    = property;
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

            Property = NTypeDataCache.GetProperty(NTypeDataCache.GetType(m_type), m_name);
        }
    }
}
