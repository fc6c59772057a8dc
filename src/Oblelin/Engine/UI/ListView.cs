/*
 * Keeps an ordered list of UI component instances made from prefabs, and reuses their GameObjects
 * through one InternalGameObjectPool per prefab. Add takes an object from the prefab's pool or
 * instantiates one under this transform, maps the instance to its pool, appends it, optionally
 * shows it and raises OnElementAdded. Removal runs either through RemoveInternal at once or
 * through HideRemoveTask after a hide animation. Both paths return the object to its pool,
 * re-parent it here and raise OnElementRemoved. Initialize runs once, from Awake or the first Add,
 * and seeds the pools from serialized pre-instantiated objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    [DefaultExecutionOrder(-50)]
    public class ListView : MonoBehaviour, IValidable
    {
        /// <summary>
        /// Pairs a prefab with scene objects already made from it, so Initialize can hand them to
        /// that prefab's pool.
        /// </summary>
        [Serializable]
        private struct PreInstantiated
        {
            public GameObject Prefab;
            public GameObject[] Instances;
        }

        /// <summary>
        /// Keyed by the prefab's GameObject, so every instance of one prefab shares a pool whatever
        /// component type was used to add it.
        /// </summary>
        private Dictionary<GameObject, InternalGameObjectPool> m_internalPool = new Dictionary<GameObject, InternalGameObjectPool>(5);
        /// <summary>
        /// Maps each listed instance to the pool it came from. Remove uses it both to check
        /// membership and to find where the object goes back. An entry is dropped as soon as
        /// removal starts, even before an animated hide ends.
        /// </summary>
        private Dictionary<Component, InternalGameObjectPool> m_instanceToPool = new Dictionary<Component, InternalGameObjectPool>(100);
        private List<Component> m_list = new List<Component>(100);
        [SerializeField]
        private bool m_animateWidgets;

        [SerializeField]
        private PreInstantiated[] m_preInstantiated;
        [NonSerialized]
        private bool m_ready = false;
        /// <summary>
        /// Widgets whose animated hide is still running. They are already out of m_list and
        /// m_instanceToPool, so only this list and RemoveAll(true) can reach them.
        /// </summary>
        private List<IUIWidget> m_removingWidget = new List<IUIWidget>();

        public int Count { get { return m_list.Count; } }

        public Component this[int index] => m_list[index];

        public event Action<Component> OnElementAdded;
        public event Action<Component> OnElementRemoved;

        /// <summary>
        /// Fails when any entry has a null prefab or a null instance; an entry with an empty
        /// Instances array passes.
        /// </summary>
        bool IValidable.IsValid()
        {
            for (int i = 0, count = m_preInstantiated.Length; i < count; i++)
            {
                var preInstantiated = m_preInstantiated[i];
                if (preInstantiated.Prefab == null) return false;
                for (int j = 0, jCount = preInstantiated.Instances.Length; j < jCount; j++)
                {
                    if (preInstantiated.Instances[j] == null) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Guarded by m_ready so seeding happens once even though both Awake and Add call it.
        /// Entries that share a prefab merge into one pool, and entries with a null prefab are
        /// logged and skipped. Clear then resets every pool and empties the list before the flag is
        /// set.
        /// </summary>
        private void Initialize()
        {
            if (m_ready)
            {
                return;
            }
            foreach (var preInstant in m_preInstantiated)
            {
                if (preInstant.Prefab == null)
                {
                    Debug.LogError($"{gameObject} listview's internal has null pre instance object", gameObject);
                    continue;
                }
                if (!m_internalPool.TryGetValue(preInstant.Prefab, out var pool))
                {
                    pool = new InternalGameObjectPool(preInstant.Instances);
                    m_internalPool.Add(preInstant.Prefab, pool);
                }
                else
                {
                    pool.AddInstances(preInstant.Instances);
                }
            }
            Clear();
            m_ready = true;
        }

        private void Awake()
        {
            Initialize();
        }

        /// <summary>
        /// return instance added to list
        /// </summary>
        public TComponent Add<TComponent>(TComponent prefab, bool instant = false, Action<TComponent> cleanAction = null) where TComponent : Component
        {
            // Lets Add work even when it is called before this component's Awake has run.
            Initialize();
            if (!m_internalPool.TryGetValue(prefab.gameObject, out var pool))
            {
                pool = new InternalGameObjectPool();
                m_internalPool.Add(prefab.gameObject, pool);
            }
            TComponent instance;
            // When the pool has nothing to give, a new object is cloned under this transform and
            // recorded with the pool via AddUsed.
            if (!pool.TryGet<TComponent>(out instance))
            {
                instance = Instantiate(prefab, transform);
                pool.AddUsed(instance.gameObject);
            }
            // Dictionary.Add throws on a duplicate key, so an instance that is still listed must
            // not be handed out again.
            m_instanceToPool.Add(instance, pool);
            m_list.Add(instance);
            // cleanAction runs before Show and before OnElementAdded, so callers can reset the
            // element's state before it appears or listeners see it.
            cleanAction?.Invoke(instance);

            if (m_animateWidgets && instance is IUIWidget widget)
            {
                if (!instant)
                {
                    widget.Show();
                }
                else
                {
                    widget.ShowInstant();
                }
            }
            OnElementAdded?.Invoke(instance);

            return instance;
        }

        /// <summary>
        /// Returns the first element, in list order, that is a TComponent and satisfies the
        /// predicate, or null if none does; the predicate is only called on elements of that type.
        /// </summary>
        public TComponent Get<TComponent>(Predicate<TComponent> predicate) where TComponent : Component
        {
            var index = m_list.FindIndex(instance => instance is TComponent component && predicate.Invoke(component));
            if (index < 0)
            {
                return default;
            }
            return (m_list[index] as TComponent);
        }

        /// <summary>
        /// Widgets are hidden instantly only when animation is enabled. Afterwards the pools are
        /// reset and the map and list are emptied without raising OnElementRemoved;
        /// m_removingWidget is left as it is.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < m_list.Count; i++)
            {
                if (m_animateWidgets)
                {
                    if (m_list[i] is IUIWidget widget)
                    {
                        widget.HideInstant();
                    }
                }
            }
            foreach (var pool in m_internalPool.Values)
            {
                pool.Reset();
            }
            m_instanceToPool.Clear();
            m_list.Clear();
        }

        /// <summary>
        /// An instance not in the map is only logged. Animated widgets go through HideRemoveTask,
        /// whose task is not awaited here, so their return to the pool and the event happen when
        /// the hide ends. All other components are removed at once.
        /// </summary>
        public void Remove(Component instance, bool instant = false)
        {
            if (m_instanceToPool.TryGetValue(instance, out var pool))
            {
                if (m_animateWidgets)
                {
                    if (instance is IUIWidget widget)
                    {
                        HideRemoveTask(widget, pool, instant);
                    }
                    else
                    {
                        RemoveInternal(instance, pool);
                    }
                }
                else
                {
                    RemoveInternal(instance, pool);
                }
            }
            else
            {
                Debug.LogError($"listview_{gameObject.name} does not contains {instance.name}, remove failed");
            }
        }

        public void RemoveAt(int index, bool instant = false)
        {
            if (index < 0 || index >= m_list.Count)
            {
                Debug.LogError($"index_{index} out of range for listview", gameObject);
                return;
            }
            var instance = m_list[index];
            Remove(instance, instant);
        }

        /// <summary>
        /// Works like RemoveAt but returns the hide task, so callers can await the animation or
        /// cancel it with the token. Every other path, including the error cases, returns an
        /// already completed task.
        /// </summary>
        public Task RemoveElementAt(int index, bool instant = false, CancellationToken token = default)
        {
            if (index < 0 || index >= m_list.Count)
            {
                Debug.LogError($"index_{index} out of range for listview", gameObject);
                return Task.CompletedTask;
            }
            var instance = m_list[index];
            if (m_instanceToPool.TryGetValue(instance, out var pool))
            {
                if (m_animateWidgets)
                {
                    if (instance is IUIWidget widget)
                    {
                        return HideRemoveTask(widget, pool, instant, token);
                    }
                    else
                    {
                        RemoveInternal(instance, pool);
                    }
                }
                else
                {
                    RemoveInternal(instance, pool);
                }
            }
            else
            {
                Debug.LogError($"listview_{gameObject.name} does not contains {instance.name}, remove failed");
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// With instant set, widgets still mid-hide are finished first: they are hidden when
        /// animation is on, then removed through RemoveInternal if still mapped, and the pending
        /// list is cleared.
        /// </summary>
        public void RemoveAll(bool instant = false)
        {
            if (instant)
            {
                for (int i = 0; i < m_removingWidget.Count; i++)
                {
                    var widget = m_removingWidget[i];
                    if (m_animateWidgets)
                    {
                        widget.HideInstant();
                    }
                    var widgetComponent = widget as Component;
                    if (m_instanceToPool.TryGetValue(widgetComponent, out var pool))
                    {
                        RemoveInternal(widgetComponent, pool);
                    }
                }
                m_removingWidget.Clear();
            }
            // Taking the last element avoids shifting the list. Each Remove takes the element out
            // of m_list before returning, even the animated path, so the loop always shrinks and
            // ends.
            while (m_list.Count > 0)
            {
                Remove(m_list[m_list.Count - 1], instant);
            }
        }

        /// <summary>
        /// Lazy iterator over m_list. Adding or removing elements while a caller enumerates it
        /// makes List's enumerator throw.
        /// </summary>
        public System.Collections.Generic.IEnumerable<TComponent> AllInstancesOfType<TComponent>()
        {
            foreach (var instance in m_list)
            {
                if (instance is TComponent component)
                {
                    yield return component;
                }
            }
        }

        public int IndexOf(Component instance)
        {
            return m_list.IndexOf(instance);
        }

        /// <summary>
        /// When not instant, the widget leaves m_list and the map before the await, so Count and
        /// indexes change at once. Storing it in the pool, re-parenting and raising
        /// OnElementRemoved wait until Hide completes.
        /// </summary>
        private async Task HideRemoveTask(IUIWidget instance, InternalGameObjectPool pool, bool instant = false, CancellationToken token = default)
        {
            var widgetComponent = instance as Component;
            if (instant)
            {
                instance.HideInstant();
                RemoveInternal(widgetComponent, pool);
            }
            else
            {
                m_removingWidget.Add(instance);
                m_instanceToPool.Remove(widgetComponent);
                m_list.Remove(widgetComponent);
                try
                {
                    await instance.Hide(token);
                }
                catch (OperationCanceledException)
                {
                    instance.HideInstant();
                    m_removingWidget.Remove(instance);
                    pool.TryStore(widgetComponent.gameObject);
                    if (widgetComponent.transform.parent != transform)
                    {
                        widgetComponent.transform.SetParent(transform);
                    }
                    OnElementRemoved?.Invoke(widgetComponent);
                    return;
                }
                m_removingWidget.Remove(instance);
                pool.TryStore(widgetComponent.gameObject);
                if (widgetComponent.transform.parent != transform)
                {
                    widgetComponent.transform.SetParent(transform);
                }
                OnElementRemoved?.Invoke(widgetComponent);
            }
        }

        /// <summary>
        /// Returns the object to its pool, drops its map and list entries, and re-parents it under
        /// this list if it was moved, so pooled objects stay under this transform. Listeners are
        /// told last, after the list is already updated.
        /// </summary>
        private void RemoveInternal(Component instance, InternalGameObjectPool pool)
        {
            pool.TryStore(instance.gameObject);
            m_instanceToPool.Remove(instance);
            m_list.Remove(instance);
            if (instance.transform.parent != transform)
            {
                instance.transform.SetParent(transform);
            }
            OnElementRemoved?.Invoke(instance);
        }
    }

}
