/*
 * Lazily loads one asset of each concrete type T from Resources, calls Init on it once, and caches
 * it in a static field kept separately per T.
 */
using UnityEngine;

namespace Oblelin.Engine.General.Runtime.BitMasks
{
    public abstract class ScriptableObjectSingleton : ScriptableObject
    {
        public abstract void Init();
    }
    
    public abstract class ScriptableObjectSingleton<T> : ScriptableObjectSingleton where T : ScriptableObjectSingleton
    {
        private static T m_instance;

        public static T Get()
        {
            if (m_instance)
                return m_instance;

            // Takes the first asset of type T under Resources; when there is none, indexing the
            // empty array throws.
            m_instance = Resources.LoadAll<T>("/")[0];
            m_instance.Init();

            return m_instance;
        }
    }
}
