using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Allows a <see cref="UIManager"/> to track which objects are active and allow animators and triggers to reference the UI via simple tags.
    /// </summary>
    public class UITag : MonoBehaviour
    {
        /// <summary>
        /// Separator for tag paths; it is not used within this file.
        /// </summary>
        public static readonly char SPLIT_CHAR = '/';

        public delegate void TagChanged(string prevTag, string nextTag);

        /// <summary>
        /// Contains all tagged objects.
        /// </summary>
        private static Dictionary<string, UITag> m_taggedObjects = new Dictionary<string, UITag>();

        /// <summary>
        /// Gets all current tags.
        /// </summary>
        public static IReadOnlyCollection<string> CurrentTags { 
            get {
                // A live view of the registry keys; changing the registry while iterating this
                // view throws.
                return m_taggedObjects.Keys;
            }
        }

        /// <summary>
        /// Event invoked when a tagged object is added.
        /// </summary>
        public static event Action<string, UITag> TaggedObjectAdded;
        /// <summary>
        /// Event invoked when a tagged object is removed.
        /// </summary>
        public static event Action<string, UITag> TaggedObjectRemoved;

        /// <summary>
        /// Event invoked when the ref-tag value has changed.
        /// </summary>
        public event TagChanged OnTagChanged;

        /// <summary>
        /// Gets or sets the tag value.
        /// </summary>
        public string RefTag { 
            get {
                return m_tag;
            } set {
                // The previous tag is captured before overwrite so listeners get both old and new
                // values.
                var prevTag = m_tag;
                m_tag = value;

                // Registering again drops any entry under the old tag that this object owns before
                // claiming the new one. Disabled objects register once they become enabled.
                if (isActiveAndEnabled)
                {
                    Register();
                }
                // Raised even when the value did not change or the object is disabled.
                OnTagChanged?.Invoke(prevTag, m_tag);
            }
        }

        /// <summary>
        /// The tag that will be applied to the registry.
        /// </summary>
        [UITagAttribute, SerializeField] string m_tag;
        /// <summary>
        /// The actual tag that was applied to the registry.
        /// </summary>
        private string m_registeredAs;

        /// <summary>
        /// Attempts to retrieve the object belonging to a tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="target">The object to select.</param>
        /// <returns></returns>
        public static bool TryGetTaggedObject(string tag, out UITag target)
        {
            // Only enabled, tagged objects are found; a disabled one unregisters itself.
            return m_taggedObjects.TryGetValue(tag, out target);
        }

        private void OnEnable()
        {
            // Tags set in the inspector take effect each time the object becomes enabled.
            Register();
        }

        private void OnDisable()
        {
            // Leaving the registry on disable keeps lookups from returning inactive objects.
            UnRegister();
        }

        private void Register()
        {
            // Null or empty tags are never registered, and an earlier registration is kept as it
            // was.
            if(string.IsNullOrEmpty(m_tag))
            {
                return;
            }

            UITag activeEntry;
            if(m_taggedObjects.TryGetValue(m_tag, out activeEntry))
            {
                // Identical registry, no problem.
                if (activeEntry == this)
                {
                    // Already the owner: no events are raised again.
                    m_registeredAs = m_tag;
                    return;
                }                
            }

            // Releases whatever this object held before, which matters when the tag just changed.
            UnRegister();

            // We register.
            m_taggedObjects[m_tag] = this;
            m_registeredAs = m_tag;

            TaggedObjectAdded?.Invoke(m_tag, this);
        }

        private void UnRegister()
        {
            // Nothing to do if this object never registered or was already removed.
            if(!string.IsNullOrEmpty(m_registeredAs))
            {
                // Identical registry.
                if (m_taggedObjects.TryGetValue(m_registeredAs, out var activeEntry))
                {
                    // This is the same...
                    if (activeEntry == this)
                    {
                        // Unregister!
                        m_taggedObjects.Remove(m_registeredAs);

                        TaggedObjectRemoved?.Invoke(m_registeredAs, this);
                    }                    
                }

                // Cleared even when another object took the tag, so this object stops claiming it.
                m_registeredAs = null;
            }            
        }

        /// <summary>
        /// Tags a gameObject using a UINTAG, if it already exists, it will use this instead of creating a new one.
        /// </summary>
        /// <param name="target">The target gameobject.</param>
        /// <param name="tag">The tag.</param>
        public static void TagObject(GameObject target, string tag)
        {
            // Reuses an existing component so an object never carries two tags.
            if(!target.TryGetComponent<UITag>(out var refTag))
            {
                refTag = target.AddComponent<UITag>();
            }

            // Goes through the property so registration and the change event happen at once.
            refTag.RefTag = tag;
        }
    }
}
