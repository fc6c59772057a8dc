/*
 * Describes lists of UI elements as light entries that create their visual instance only when
 * Create is called with a parent. PooledElementList wraps each data object in a PoolElement, which
 * takes an instance from UIPool, sets it up and wraps it in a PoolElementInstance that gives it
 * back to UIPool on Destroy; the list also tracks a selected index. CachedPooledElementList keeps
 * its own queue of released instances and reuses those before asking UIPool. Both rebuild their
 * element arrays in SetList and raise Updated afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// List of UI elements that each take an instance from the shared UIPool when created and
    /// return it on destroy. The element array is built from the constructor list and rebuilt by
    /// SetList, so Count matches the number of elements built.
    /// </summary>
    public class PooledElementList<TComponent, TObject> : IUIElementSelectableList where TComponent : Component
    {
        public event Action Updated;
        public event Action<int> OnSelect;

        protected IReadOnlyList<TObject> m_objects;
        private TComponent m_prefab;
        private RectTransform m_prefabRect;
        private PoolElement<TComponent, TObject>[] m_elements;

        /// <summary>
        /// Receives both index and data object; only Select(int) calls it, directly or through
        /// Select(TObject).
        /// </summary>
        private Action<int, TObject> m_onSelect;
        private int m_selectedIndex;

        public RectTransform PrefabRect => m_prefabRect;

        public int Count => m_objects.Count;

        public IUIElement this[int index] => m_elements[index];
        
        public int Selected => m_selectedIndex;

        public PooledElementList(TComponent prefab, IReadOnlyList<TObject> elements, Action<int, TObject> onSelect = null)
        {
            m_objects = elements;
            m_prefab = prefab;
            m_onSelect = onSelect;
            m_prefabRect = prefab.transform as RectTransform;

            var count = elements.Count;
            m_elements = new PoolElement<TComponent, TObject>[count];
            // Stays -1 until Select, SetList or UpdateSelected changes it.
            m_selectedIndex = -1;

            for (int i = 0; i < count; i++)
            {
                // No setup callback is passed, so each instance is configured only through ISetup
                // in PoolElement.Create.
                m_elements[i] = new PoolElement<TComponent, TObject>(m_prefab, m_objects[i]);
            }
        }

        /// <summary>
        /// TClassObject is a reference type derived from TObject so that selected can default to
        /// null; its index becomes the selection without raising OnSelect or the constructor
        /// callback.
        /// </summary>
        public void SetList<TClassObject>(IReadOnlyList<TObject> elements, TClassObject selected = null) where TClassObject : class, TObject
        {
            m_objects = elements;
            m_elements = new PoolElement<TComponent, TObject>[m_objects.Count];
            for (int i = 0; i < m_elements.Length; i++)
            {
                m_elements[i] = new PoolElement<TComponent, TObject>(m_prefab, m_objects[i]);
            }
            m_selectedIndex = m_objects.IndexOf(selected);
            // Raised after the arrays are replaced, so listeners already see the new Count.
            Updated?.Invoke();
        }

        public void Select(int index)
        {
            // Stored before either callback runs, so handlers reading Selected see the new index;
            // the constructor callback fires before the OnSelect event.
            m_selectedIndex = index;
            m_onSelect?.Invoke(index, m_objects[index]);
            OnSelect?.Invoke(index);
        }

        public void Select(TObject element)
        {
            var index = m_objects.IndexOf(element);
            if (index >= 0)
            {
                Select(index);
            }
        }
        
        /// <summary>
        /// Raises OnSelect but, unlike Select, never calls the constructor callback; an element not
        /// in the list leaves the selection unchanged.
        /// </summary>
        public void UpdateSelected(TObject element)
        {
            var index = m_objects.IndexOf(element);
            if (index >= 0 && index < m_objects.Count)
            {
                m_selectedIndex = index;
                OnSelect?.Invoke(m_selectedIndex);
            }
        }
    }
    
    
    public class CachedPooledElementList<TComponent, TObject> : IUIElementList where TComponent : Component, ISetupable<TObject>
    {
        public event Action Updated;

        private IReadOnlyList<TObject> m_objects;
        private TComponent m_prefab;
        private RectTransform m_prefabRect;
        private CachedElement<TComponent, TObject>[] m_elements;

        /// <summary>
        /// Released instances; CreateInstance takes from here first, and they are not handed back
        /// to UIPool.
        /// </summary>
        private Queue<TComponent> m_instances = new Queue<TComponent>();

        public RectTransform PrefabRect => m_prefabRect;

        public int Count => m_objects.Count;

        public IUIElement this[int index] => m_elements[index];

        public CachedPooledElementList(TComponent prefab, IReadOnlyList<TObject> elements)
        {
            m_objects = elements;
            m_prefab = prefab;
            m_prefabRect = prefab.transform as RectTransform;

            var count = elements.Count;
            m_elements = new CachedElement<TComponent, TObject>[count];

            for (int i = 0; i < count; i++)
            {
                m_elements[i] = new CachedElement<TComponent, TObject>(CreateInstance, m_objects[i]);
            }
        }

        private IUIElementInstance CreateInstance(TObject item, Transform parent)
        {
            if (m_instances.Count > 0)
            {
                // A reused instance is set up before activation and reparented, with local values
                // kept, only when its parent differs.
                var cachedInstance = m_instances.Dequeue();
                cachedInstance.Setup(item);
                cachedInstance.gameObject.SetActive(true);
                if (cachedInstance.transform.parent != parent)
                {
                    cachedInstance.transform.SetParent(parent, false);
                }

                return new CachedElementInstance<TComponent>(cachedInstance, ReleaseInstance);
            }
            
            // Used only when the queue is empty; UIPool.Get returns the instance already active,
            // so Setup runs after activation here.
            var instance = MonoSingleton<UIPool>.Instance.Get(m_prefab, parent);
            instance.Setup(item);
            return new CachedElementInstance<TComponent>(instance, ReleaseInstance);
        }
        
        private void ReleaseInstance(TComponent instance)
        {
            // Releasing only queues and deactivates the instance, leaving it under its current
            // parent.
            m_instances.Enqueue(instance);
            instance.gameObject.SetActive(false);
        }
        
        public void SetList(IReadOnlyList<TObject> list)
        {
            m_objects = list;
            m_elements = new CachedElement<TComponent, TObject>[m_objects.Count];
            for (int i = 0; i < m_elements.Length; i++)
            {
                m_elements[i] = new CachedElement<TComponent, TObject>(CreateInstance, m_objects[i]);
            }
            Updated?.Invoke();
        }
    }

    public readonly struct PoolElement<TComponent, TData> : IUIElement where TComponent : Component
    {
        private readonly TComponent m_prefab;
        private readonly TData m_object;
        private readonly Action<TComponent, TData> m_setup;

        public PoolElement(TComponent prefab, TData element, Action<TComponent, TData> setup = null)
        {
            m_prefab = prefab;
            m_object = element;
            m_setup = setup;
        }

        public IUIElementInstance Create(Transform parent)
        {
            var instance = MonoSingleton<UIPool>.Instance.Get(m_prefab, parent);
            // ISetup runs first, then the optional callback, so the callback sees and can change
            // what ISetup set.
            instance.ISetup(m_object);
            m_setup?.Invoke(instance, m_object);
            return new PoolElementInstance<TComponent>(instance);
        }
    }

    public class PoolElementInstance<TComponent> : IUIElementInstance where TComponent : Component
    {
        private TComponent m_instance;
        private RectTransform m_rectTransform;

        public RectTransform RectTransform => m_rectTransform;

        public PoolElementInstance(TComponent instance)
        {
            m_instance = instance;
            m_rectTransform = instance.transform as RectTransform;
        }

        public void Destroy()
        {
            // Uses Store's default forceStopAnimation, so the instance is stored without waiting
            // on a busy widget.
            MonoSingleton<UIPool>.Instance.Store(m_instance);
        }
    }

    public struct ListViewElement : IUIElementInstance
    {
        public ListView ListView;
        public Component Instance;

        public RectTransform RectTransform => Instance.transform as RectTransform;

        public void Destroy()
        {
            ListView.Remove(Instance, false);
        }
    }
}
