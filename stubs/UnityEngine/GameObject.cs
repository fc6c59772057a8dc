// Stand-in for UnityEngine.GameObject: an object in a scene holding components, with its active state, layer and tag.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal SceneData m_Scene;
        internal bool m_ActiveSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, SceneManager.ActiveSceneData)
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            scene?.m_Roots.Add(this);
            m_Scene = scene;
        }

        public Transform transform => m_Transform;

        public GameObject gameObject => this;

        /// <summary>
        /// Any int is kept, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted, unlike Unity, which rejects a tag not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy => IsActiveChain && transform.Root.gameObject.m_Scene != null;

        internal bool IsActiveChain => m_ActiveSelf && (m_Transform.m_Parent is null || m_Transform.m_Parent.gameObject.IsActiveChain);

        /// <summary>
        /// A plain string comparison, so an undefined tag just gives false instead of the error
        /// Unity reports.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            ScriptRunner.OnActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return m_Transform;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) is null)
                    {
                        AddComponent(required);
                    }
                }
            }
            // DisallowMultipleComponent is not checked, so a second copy is added where Unity
            // refuses it and returns null.
            var component = (Component)ObjectCloner.Construct(componentType);
            component.m_GameObject = this;
            m_Components.Add(component);
            ObjectCloner.InitSerializedDefaults(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                ScriptRunner.AwakeAndEnable(behaviour);
            }
            return component;
        }

        internal void ReplaceTransform(Transform replacement)
        {
            Transform old = m_Transform;
            replacement.m_GameObject = this;
            replacement.CopyFrom(old);
            replacement.m_Parent = old.m_Parent;
            replacement.m_Children.AddRange(old.m_Children);
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = replacement;
            }
            old.m_Parent?.m_Children.Insert(old.m_Parent.m_Children.IndexOf(old), replacement);
            old.m_Parent?.m_Children.Remove(old);
            m_Components[m_Components.IndexOf(old)] = replacement;
            m_Transform = replacement;
            old.m_Destroyed = true;
        }

        internal void MoveToScene(SceneData scene)
        {
            if (m_Transform.m_Parent is null && m_Scene != scene)
            {
                m_Scene?.m_Roots.Remove(this);
                m_Scene = scene;
                scene?.m_Roots.Add(this);
            }
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() => GetComponent(typeof(T)) is T t ? t : default;

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            GetComponents(result);
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            Collect(results, false);
        }

        private void Collect<T>(List<T> results, bool first)
        {
            foreach (Component c in m_Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    results.Add(t);
                    if (first)
                    {
                        return;
                    }
                }
            }
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var results = new List<T>();
            CollectInChildren(results, includeInactive, true);
            return results.Count > 0 ? results[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var results = new List<T>();
            CollectInChildren(results, includeInactive, false);
            return results.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(results, includeInactive, false);
        }

        private void CollectInChildren<T>(List<T> results, bool includeInactive, bool first)
        {
            if (includeInactive || IsActiveChain)
            {
                Collect(results, first);
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                if (first && results.Count > 0)
                {
                    return;
                }
                if (includeInactive || child.gameObject.m_ActiveSelf)
                {
                    child.gameObject.CollectInChildren(results, includeInactive, first);
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t is not null; t = t.m_Parent)
            {
                if (t.gameObject.IsActiveChain && t.gameObject.GetComponent(typeof(T)) is T found)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in SceneManager.AllSceneObjects())
            {
                if (go.activeInHierarchy && go.tag == tag)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
