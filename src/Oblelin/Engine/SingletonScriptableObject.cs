using UnityEngine;

namespace Oblelin.Engine
{
    /// <summary>
    /// A config asset read through Instance: the first asset of type T found in Resources, loaded
    /// on first access and again once the cached one is destroyed; null while there is none.
    /// </summary>
    public abstract class SingletonScriptableObject<T> : ScriptableObject, ISerializationCallbackReceiver where T : SingletonScriptableObject<T>
    {
        private static T m_instance;

        public static T Instance
        {
            get
            {
                if (!m_instance)
                {
                    T[] assets = Resources.LoadAll<T>("/");
                    m_instance = assets.Length > 0 ? assets[0] : null;
                }

                return m_instance;
            }
        }

        protected virtual void OnBeforeSerialize()
        {
        }

        protected virtual void OnAfterDeserialize()
        {
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            OnBeforeSerialize();
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            OnAfterDeserialize();
        }
    }
}
