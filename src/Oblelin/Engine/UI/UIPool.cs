/*
 * Pools component instances by the prefab they came from. Get and GetUnique reuse a stored
 * instance or instantiate one and record its prefab; Store calls OnStore on the instance's IPooled
 * components at once, then asynchronously parks the instance under the pool container and queues
 * it. Each pending store keeps a cancellation token per instance, and handing the instance out
 * again cancels it so a late store cannot pull it from its new parent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class UIPool : MonoSingleton<UIPool>
    {
        [SerializeField]
        private Transform m_poolContainer;

        private bool m_quitting;

        private Dictionary<Component, Queue<Component>> m_availableInstances = new Dictionary<Component, Queue<Component>>();
        private Dictionary<Component, Component> m_instanceToPrefab = new Dictionary<Component, Component>();
        /// <summary>
        /// Prefab to its single GetUnique instance; these are never queued, only reparented when
        /// stored.
        /// </summary>
        private Dictionary<Component, Component> m_uniqueInstances = new Dictionary<Component, Component>();
        /// <summary>
        /// Entries are replaced by Store and removed by Get and GetUnique, but not when a store
        /// finishes, so a finished token may remain.
        /// </summary>
        private Dictionary<Component, CancellationTokenSource> m_storingOperations = new Dictionary<Component, CancellationTokenSource>();
        private List<IPooled> m_pooledComponentsCache = new List<IPooled>();

        private void OnApplicationQuit()
        {
            m_quitting = true;
        }

        /// <summary>
        /// Returns the instance of the prefab. Only one instance of the prefab can exist at a time. All subsequent calls to GetUnique(prefab) will return the same instance
        /// </summary>
        public TComponent GetUnique<TComponent>(TComponent prefab, Transform parent) where TComponent : Component
        {
            // unique != null also rejects a destroyed instance, in which case a new one is
            // instantiated and replaces it.
            if (m_uniqueInstances.TryGetValue(prefab, out var unique) && unique != null)
            {
                // Cancelling keeps a pending InternalStore from moving the instance back to the
                // pool container after it is returned here.
                if (m_storingOperations.TryGetValue(unique, out var cts))
                {
                    cts.Cancel();
                    m_storingOperations.Remove(unique);
                }

                unique.transform.SetParent(parent, false);
                unique.gameObject.SetActive(true);
                return (TComponent) unique;
            }

            var instance = Instantiate(prefab, parent, false);
            m_uniqueInstances[prefab] = instance;
            instance.gameObject.SetActive(true);
            m_instanceToPrefab.Add(instance, prefab);
            return instance;
        }

        public void RegisterToPool(Component prefab, Component component)
        {
            // Lets an instance created elsewhere be stored later; without this entry InternalStore
            // throws. A second registration is logged and ignored.
            if (m_instanceToPrefab.ContainsKey(component))
            {
                Debug.LogError($"{component.gameObject.name} has already registered into UI Pool");
                return;
            }

            m_instanceToPrefab.Add(component, prefab);
        }

        public TComponent Get<TComponent>(TComponent prefab, Transform parent) where TComponent : Component
        {
            if (m_availableInstances.TryGetValue(prefab, out var available) && available.Count > 0)
            {
                // Destroyed instances are dropped from the queue until a live one is found; if
                // none is, a new instance is made.
                while (available.Count > 0)
                {
                    var instance = available.Dequeue();
                    if (instance != null)
                    {
                        if (m_storingOperations.TryGetValue(instance, out var cts))
                        {
                            cts.Cancel();
                            m_storingOperations.Remove(instance);
                        }

                        instance.transform.SetParent(parent, false);
                        instance.gameObject.SetActive(true);

                        return (TComponent) instance;
                    }
                }
            }

            var newInstance = Instantiate(prefab, parent, false);
            m_instanceToPrefab.Add(newInstance, prefab);

            newInstance.gameObject.SetActive(true);
            return newInstance;
        }

        /// <summary>
        /// OnStore runs immediately while the reparenting happens later in InternalStore. A second
        /// Store on the same instance cancels and disposes the earlier token source and
        /// replaces it.
        /// </summary>
        public void Store(Component instance, bool forceStopAnimation = true)
        {
            if (m_storingOperations.TryGetValue(instance, out var cts))
            {
                cts.Cancel();
                cts.Dispose();
            }

            var cancellationTokenSource = new CancellationTokenSource();
            m_storingOperations[instance] = cancellationTokenSource;

            instance.GetComponentsInChildren(true, m_pooledComponentsCache);
            var count = m_pooledComponentsCache.Count;
            for (int j = 0; j < count; j++)
            {
                m_pooledComponentsCache[j].OnStore();
            }
            
            // Failures of the asynchronous part, including the cancellation thrown when a later
            // call replaces this token, go to UnityDebugCatch instead of being awaited.
            InternalStore(instance, forceStopAnimation, cancellationTokenSource.Token).UnityDebugCatch<Exception>();
        }

        private async Task InternalStore(Component instance, bool forceStopAnimation, CancellationToken cancellationToken)
        {
            if (m_quitting) return;
            if (instance == null)
            {
                Debug.LogWarning("UI Pool cant store null or destroyed object");
                return;
            }

            if (!instance.gameObject.activeInHierarchy)
                await Task.Delay(5);
            // With forceStopAnimation false, a UIWidget is parked only once Busy turns false,
            // unless the token is cancelled first.
            if (!forceStopAnimation && instance is UIWidget widget)
            {
                await TaskUtils.WaitUntil(() => !widget.Busy, cancellationToken);
            }

            // Rechecked because the application may have begun quitting or the instance been
            // destroyed during the waits.
            if (m_quitting || instance == null)
                return;

            cancellationToken.ThrowIfCancellationRequested();

            if (m_instanceToPrefab.TryGetValue(instance, out var prefab))
            {
                // A unique instance is parked under the container but not queued, so only
                // GetUnique hands it out again.
                if (m_uniqueInstances.TryGetValue(prefab, out var uniqueInstance) && uniqueInstance == instance)
                {
                    instance.transform.SetParent(m_poolContainer, false);
                    return;
                }

                if (!m_availableInstances.TryGetValue(prefab, out var queue))
                {
                    queue = new Queue<Component>();
                    m_availableInstances.Add(prefab, queue);
                }

                queue.Enqueue(instance);
                instance.transform.SetParent(m_poolContainer, false);
            }
            else
            {
                throw new Exception($"Instance {instance.gameObject.name} was not created by UIPool and cannot be stored");
            }
        }
    }
}
