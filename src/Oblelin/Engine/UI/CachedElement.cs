/*
 * Holds a value and a factory delegate so that, as an IUIElement, it can build an instance later
 * by passing the stored value and the requested parent Transform to that factory.
 */
using System;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public struct CachedElement<TComponent, TObject> : IUIElement
        where TComponent : Component
    {
        private Func<TObject, Transform, IUIElementInstance> m_getInstance;
        private TObject m_element;

        public CachedElement(
            Func<TObject, Transform, IUIElementInstance> getInstance,
            TObject element) 
        {
            m_getInstance = getInstance;
            m_element = element;
        }
        
        public IUIElementInstance Create(Transform parent)
        {
            // Each call runs the factory again and keeps no returned instance. On a default struct
            // value the delegate is null, so this call throws.
            return m_getInstance.Invoke(m_element, parent);
        }
    }
}
