/*
 * Fills one static list per component type through Unity's list-filling GetComponents calls and
 * returns it, so lookups reuse a buffer instead of allocating. The next call for the same type
 * overwrites the returned list, so callers must read or copy it before calling again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    //cache of components used by extensions to avoid allocation
    public static class ComponentCache<TType>
    {
        private static List<TType> m_components = new List<TType>(10);

        public static IReadOnlyList<TType> GetComponentsInChildren(GameObject source, bool includeInactive = false)
        {
            source.GetComponentsInChildren<TType>(includeInactive, m_components);

            return m_components;
        }

        public static IReadOnlyList<TType> GetComponents(GameObject source)
        {
            source.GetComponents<TType>(m_components);

            return m_components;
        }
    }
}
