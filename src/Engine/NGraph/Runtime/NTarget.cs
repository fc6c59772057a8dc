/*
 * Keeps one value per processor and per type T, keyed by NProcessor.GUID. Add throws
 * ArgumentException if the processor already has a T. Set inserts or overwrites. Get throws
 * KeyNotFoundException when nothing is registered, which is what NHandleWeaponInputDataNode relies
 * on having been filled. Remove ignores a missing key. The dictionaries are static, so entries
 * live until removed.
 */
using System.Collections.Generic;

namespace Engine.NGraph.Runtime
{
    public static class NTarget
    {
        public static void Add<T>(NProcessor processor, T component)
        {
            Container<T>.Add(processor, component);
        }
        
        public static void Set<T>(NProcessor processor, T component)
        {
            Container<T>.Set(processor, component);
        }
        
        public static T Get<T>(NProcessor processor)
        {
            return Container<T>.Get(processor);
        }
        
        /// <summary>
        /// Removes by processor alone; the component argument is never compared or used.
        /// </summary>
        public static void Remove<T>(NProcessor processor, T component)
        {
            Container<T>.Remove(processor);
        }
        
        public static void Remove<T>(NProcessor processor)
        {
            Container<T>.Remove(processor);
        }
        
        /// <summary>
        /// Each closed type such as Container&lt;WeaponInputData&gt; has its own static dictionary,
        /// so values of different types stored for one GUID never collide.
        /// </summary>
        private static class Container<T>
        {
            private static Dictionary<long, T> m_components = new Dictionary<long, T>();
            
            public static void Remove(NProcessor processor)
            {
                m_components.Remove(processor.GUID);
            }
            
            public static void Add(NProcessor processor, T component)
            {
                m_components.Add(processor.GUID, component);
            }
            
            public static void Set(NProcessor processor, T component)
            {
                m_components[processor.GUID] = component;
            }
            
            public static T Get(NProcessor processor)
            {
                return m_components[processor.GUID];
            }
        }
    }

}
