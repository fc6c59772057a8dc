/*
 * Defines the root parameter asset and its value-holding subclasses. By default, NParam's
 * GetObject returns the asset itself. NParam<T> overrides it to return its serialized value, and
 * after every deserialization it copies that value into the Object property. NUnityObjectParam
 * fixes T to UnityEngine.Object, through the alias at the top.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Engine.NGraph.Runtime
{
    [Serializable]
    [NLabelBackgroundColor(255, 255, 255, 64)]
    public abstract class NParam : SerializedScriptableObject
    {
        public int Hash => m_hash;

        [SerializeField]
        [HideInInspector]
        private int m_hash;
        
        public virtual object GetObject(NProcessor processor) => this;
    }

    public abstract class NObjectParam : NParam
    {
        public abstract Type GetObjectType();
        // ReSharper disable once UnusedTypeParameter
        public abstract T GetValue<T>(NProcessor processor);
    }
    
    public abstract class NParam<T> : NObjectParam, ISerializationCallbackReceiver
    {
        public T      Value  => m_value;
        protected object Object { get; set; }
        
        [SerializeField]
        private T m_value;

        /// <summary>
        /// Returns default(TW) whatever is stored.
        /// </summary>
        public override TW GetValue<TW>(NProcessor processor) { return default; }

        /// <summary>
        /// Reports the runtime type of the stored value, so a subclass instance gives its own type.
        /// A null value makes GetType throw NullReferenceException.
        /// </summary>
        public override Type GetObjectType() => m_value.GetType();

        public override object GetObject(NProcessor processor) => m_value;

        public void OnBeforeSerialize()
        {
            return;
        }

        public void OnAfterDeserialize()
        {
            Object = m_value;
        }
    }

    public class NUnityObjectParam : NParam<Object>
    {
        
    }
}
