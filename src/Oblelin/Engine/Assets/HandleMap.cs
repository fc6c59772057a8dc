/*
 * Keeps one shared Addressables handle per asset type and key, so that several AssetRef instances
 * share a load. HandleMap<T> is a separate static dictionary for each closed type T, so the same
 * key loaded as two different types gets two entries. AssetRef adds the entry or raises LoadCount
 * when it loads, raises InstanceCount when it adds a guard, and lowers both in Release. The map
 * has no removal, so an entry outlives its release and a later load reloads through it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Oblelin.Engine.Assets
{
    internal class HandleInfo<T>
    {
        public AsyncOperationHandle<T> Handle ;
        private int m_instanceCount;
        private int m_loadCount;

        private object m_lock = new object();
            
        public int InstanceCount
        {
            get
            {
                lock (m_lock)
                {
                    return m_instanceCount;
                }
            }
            set
            {
                lock (m_lock)
                {
                    // Values are clamped at zero, so assigning -1 stores 0. A prefix -- on this
                    // property still hands -1 to its caller, because the expression yields the
                    // value passed to the setter.
                    m_instanceCount = Mathf.Max(0, value);
                }
            }
        }

        public int LoadCount
        {
            get
            {
                lock (m_lock)
                {
                    return m_loadCount;
                }
            }
            set
            {
                lock (m_lock)
                {
                    m_loadCount = Mathf.Max(0, value);
                }
            }
        }
    }
    
    internal struct HandleMap<T>
    {
        /// <summary>
        /// Keys use the default case-sensitive string comparer, and Add throws if the key is
        /// already present.
        /// </summary>
        private static Dictionary<string, HandleInfo<T>> m_map = new Dictionary<string, HandleInfo<T>>();
        
        public static bool TryGetValue(string key, out HandleInfo<T> value)
        {
            return m_map.TryGetValue(key, out value);
        }

        public static HandleInfo<T> Get(string key)
        {
            return m_map[key];
        }
        
        public static void Add(string key, HandleInfo<T> value)
        {
            m_map.Add(key, value);
        }
    }
}
