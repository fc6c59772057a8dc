/*
 * Serializable handle for a method. It saves the method's ToString signature and the given type's
 * name. After deserialization it resolves the type by name and then asks NTypeDataCache.GetMethod
 * for that signature. That lookup only holds tagged methods returning void, bool or an enum on
 * subject classes, and any other signature throws KeyNotFoundException.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Engine.NGraph.Runtime
{
    [Serializable]
    public struct NTypeMethodInfo : ISerializationCallbackReceiver
    {
        [SerializeField]
        [HideInInspector]
        private string m_name;
        
        [SerializeField]
        [HideInInspector]
        private string m_type;
        
        public string MethodName => m_name;
        public string TypeName => m_type;
        
        public MethodInfo Method { get; set; }

        public NTypeMethodInfo(MethodInfo method, Type type)
        {
            m_name = method.ToString();
            m_type = type.ToString();
            
            Method = method;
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

            // Both steps go through the static caches, so loading many handles for one type reuses
            // the resolved Type.
            Method = NTypeDataCache.GetMethod(NTypeDataCache.GetType(m_type), m_name);
        }
    }
}
