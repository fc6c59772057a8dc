/*
 * Keeps a reusable set of GameObjects as an available stack plus a used list. TryGet pops an
 * object, moves it to the end of its parent's children, records it as used and activates it.
 * TryStore and Reset hand used objects to Push, which stacks them again, calls OnStore on each
 * IPooled component below them and deactivates them. The Store extension only runs the OnStore
 * calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using Debug = UnityEngine.Debug;


namespace Oblelin.Engine.UI
{
    public static class IPooledExtensions
    {
        /// <summary>
        /// Shared by every Store call and refilled by GetComponentsInChildren each time; the lock
        /// keeps two callers from filling it at once.
        /// </summary>
        static List<IPooled> m_componentCache = new List<IPooled>(25);

        public static void Store(this GameObject gameObject)
        {
            lock (m_componentCache)
            {
                gameObject.GetComponentsInChildren(true, m_componentCache);
                int count = m_componentCache.Count;
                for (int i = 0; i < count; i++)
                {
                    m_componentCache[i].OnStore();
                }
            }
        }
    }
    
    public class InternalGameObjectPool
    {
        private Stack<GameObject> m_available = new Stack<GameObject>(30);

        private List<GameObject> m_used = new List<GameObject>();

        private List<IPooled> m_cachedPooledComponents = new List<IPooled>(20);

        public int Used => m_used.Count;
        public int Available => m_available.Count;

        public int Total => Used + Available;

        public InternalGameObjectPool()
        {
            m_available = new Stack<GameObject>(20);
            m_used = new List<GameObject>(20);
        }

        public InternalGameObjectPool(GameObject[] instances)
        {
            m_available = new Stack<GameObject>(instances.Length);
            m_used = new List<GameObject>(instances.Length);
            // Walking backwards pushes the first entry last, so TryGet returns it first: for [A,
            // B, C] the pushes are C, B, A and A comes out first.
            for (int i = instances.Length - 1; i >= 0; i--)
            {
                var instance = instances[i];
                if (instance == null)
                    continue;

                instance.gameObject.SetActive(false);
                m_available.Push(instance);
            }
        }

        public void AddInstances(GameObject[] instances)
        {
            // Pushes in array order, unlike the constructor, so the last entry is handed out
            // first.
            for (int i = 0; i < instances.Length; i++)
            {
                var instance = instances[i];
                if (instance == null)
                    continue;

                instance.SetActive(false);
                m_available.Push(instance);
            }
        }

        public bool TryGet<TComponent>(out TComponent instance) where TComponent : Component
        {
            if (m_available.Count > 0)
            {
                var go = m_available.Pop();
                instance = go.GetComponent<TComponent>();
                go.transform.SetAsLastSibling();
                m_used.Add(go);
                go.SetActive(true);
                return true;
            }

            instance = null;
            return false;
        }

        public bool TryStore(GameObject gameObject)
        {
            // Only objects recorded as used are accepted; any other object returns false and is
            // left untouched.
            if (m_used.Remove(gameObject))
            {
                Push(gameObject);
                return true;
            }

            return false;
        }

        public void Reset()
        {
            // Pushing from the end leaves the first-used object on top; the list is cleared
            // afterwards because Push does not remove from it.
            for (int i = m_used.Count - 1; i >= 0; i--)
            {
                var instance = m_used[i];
                Push(instance);
            }

            m_used.Clear();
        }

        /// <summary>
        /// Lets TryStore and Reset return an object the pool did not hand out; null is ignored.
        /// </summary>
        public void AddUsed(GameObject instance)
        {
            if (instance == null)
                return;

            m_used.Add(instance);
        }

        private void Push(GameObject gameObject)
        {
            if (gameObject == null)
                return;

            m_available.Push(gameObject);
            gameObject.GetComponentsInChildren(true, m_cachedPooledComponents);
            int count = m_cachedPooledComponents.Count;
            for (int j = 0; j < count; j++)
            {
                // Each OnStore is guarded on its own, so a throwing component is logged with
                // itself as context and the rest still run before deactivation.
                try
                {
                    m_cachedPooledComponents[j].OnStore();
                }
                catch (Exception e)
                {
                    Debug.LogError(e, m_cachedPooledComponents[j] as Component);
                }
            }

            gameObject.SetActive(false);
        }
    }
}
