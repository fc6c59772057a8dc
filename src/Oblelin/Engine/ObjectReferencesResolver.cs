/*
 * Holds an Odin-serialized map from unique id to game object, which ReferenceManager falls back to
 * for lookups. It runs in edit mode too, and each enable purges entries whose objects are gone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine
{
    [ExecuteAlways]
    public class ObjectReferencesResolver : OdinMonoSingleton<ObjectReferencesResolver>
    {
        [SerializeField]
        private Dictionary<UniqueId, GameObject> m_references = new();

        public bool TryGet(UniqueId id, out GameObject gameObject)
        {
            return m_references.TryGetValue(id, out gameObject);
        }

        protected override void OnMonoEnable()
        {
            base.OnMonoEnable();

            RemoveNullRefs();
        }

        private void RemoveNullRefs()
        {
            // Keys are gathered first because removing from a Dictionary while enumerating it
            // throws. The value == null check uses Unity's null test, so destroyed objects are
            // dropped as well.
            var nullKeys = new List<UniqueId>();
            foreach (var (key, value) in m_references)
            {
                if (value == null)
                {
                    nullKeys.Add(key);
                }
            }

            foreach (var key in nullKeys)
            {
                m_references.Remove(key);
            }
        }
    }
}
