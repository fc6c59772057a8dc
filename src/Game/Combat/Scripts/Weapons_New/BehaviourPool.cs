/*
 * Keeps one pool of inactive clones per prototype, each in its own GameObject carrying a W
 * component and found again through the static Map keyed by prototype. Get creates that container
 * on first use. Pop hands out a pooled or new clone and listens for its ReleaseEvent. Releasing a
 * clone deactivates it and pushes it back. Destroying the container unregisters it, so a later Get
 * builds a fresh one.
 */
using System;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{

    public abstract class BehaviourPool<T, W> : MonoBehaviour where T : Behaviour, IReleasable<T> where W : BehaviourPool<T, W>
    {
        private T Prototype { get; set; }
        private Pool<T> Pool { get; set; }
        private Func<T> Factory { get; set; }
        
        private bool m_isDestroyed = false;

        /// <summary>
        /// AddComponent in Get runs Awake at once, and MakeInstance reads Prototype only later,
        /// after Get has set it.
        /// </summary>
        private void Awake()
        {
            Factory = MakeInstance;
        }
        
        public static void Populate(T prototype, int count)
        {
            var pool = Get(prototype);
            
            for (var i = pool.Pool.Count - 1; i < count; i++)
            {
                pool.Pool.Push(pool.Factory());
            }
        }
        
        public static bool Contains(T prototype)
        {
            return Map<T, W>.Contains(prototype);
        }
 
        public static W Get(T prototype)
        {
            if (Contains(prototype))
            {
                return Map<T, W>.Get(prototype);
            }

            var container = new GameObject("POOL->" + prototype.name).AddComponent<W>();
            container.Prototype = prototype;
            container.Pool = new Pool<T>();
            Map<T, W>.Add(prototype, container);
            return container;
        }
        
        private T MakeInstance()
        {
            // Clones start inactive under the pool object, so callers activate them after Pop.
            var component = Instantiate(Prototype, transform);
            component.gameObject.SetActive(false);
            
            return component;
        }
             
        private void OnReleaseEvent(T obj)
        {
            obj.gameObject.SetActive(false);
            // Pairs with the subscription in Pop, so each loan has exactly one handler.
            obj.ReleaseEvent -= OnReleaseEvent;

            // Once the pool is gone, the object is only deactivated and left where it is.
            if (m_isDestroyed)
            {
                return;
            }
            
            obj.transform.SetParent(null);
            
            Pool.Push(obj);
        }
        
        public T Pop()
        {
            T result = Pool.Pop(Factory);

            // Skips pooled entries destroyed elsewhere, since IsNull also catches destroyed Unity
            // objects.
            while (result.IsNull())
            {
                result = Pool.Pop(Factory);
            }

            result.ReleaseEvent += OnReleaseEvent;
            return result;
        }
        
        private void OnDestroy()
        {
            m_isDestroyed = true;

            Map<T, W>.Remove(Prototype);
        }

    }
}
