/*
 * Mirrors the MinimapGenericMarkerObject registry as pooled Image icons on the minimap. It takes
 * icons from UIPool when objects appear and stores them back when objects go. Each LateUpdate it
 * moves every icon to the minimap position of its object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Oblelin.Engine;
using Oblelin.Engine.UI;

namespace Oblelin.Game.UI
{
    public class MinimapGenericMarkerUI : MonoBehaviour
    {
        [SerializeField] private MinimapUI m_minimapUI;
        [SerializeField] private Image m_iconMarkerPrefab;

        private Dictionary<MinimapGenericMarkerObject, Image> m_markers
            = new Dictionary<MinimapGenericMarkerObject, Image>();
        
        private List<MinimapGenericMarkerObject> m_removeCache
            = new List<MinimapGenericMarkerObject>(10);

        /// <summary>
        /// Existing objects are replayed before subscribing, so markers enabled before this UI
        /// still get icons.
        /// </summary>
        private void OnEnable()
        {
            foreach (var item in MinimapGenericMarkerObject.Objects)
            {
                OnObjectAdded(item);
            }
            
            MinimapGenericMarkerObject.ObjectAdded += OnObjectAdded;
            MinimapGenericMarkerObject.ObjectRemoved += OnObjectRemoved;
        }

        private void OnDisable()
        {
            MinimapGenericMarkerObject.ObjectAdded -= OnObjectAdded;
            MinimapGenericMarkerObject.ObjectRemoved -= OnObjectRemoved;
            
            ClearAll();
        }

        /// <summary>
        /// Returns every icon to the pool and empties the map; OnDisable calls it after
        /// unsubscribing, so no event adds an icon in between.
        /// </summary>
        private void ClearAll()
        {
            foreach (var item in m_markers.Values)
            {
                MonoSingleton<UIPool>.Instance.Store(item);
            }
            
            m_markers.Clear();
        }

        private void OnObjectRemoved(MinimapGenericMarkerObject markerObject)
        {
            if (m_markers.TryGetValue(markerObject, out var marker))
            {
                MonoSingleton<UIPool>.Instance.Store(marker);
                m_markers.Remove(markerObject);
            }
        }

        private void OnObjectAdded(MinimapGenericMarkerObject markerObject)
        {
            // A second add for the same object swaps its icon for a new one instead of failing on
            // the duplicate dictionary key.
            if (m_markers.TryGetValue(markerObject, out var oldMarker))
            {
                MonoSingleton<UIPool>.Instance.Store(oldMarker);
                m_markers.Remove(markerObject);
            }
            
            var objMarker = MonoSingleton<UIPool>.Instance.Get(m_iconMarkerPrefab, transform);
            objMarker.sprite = markerObject.Icon;
            // Sizes the image to the sprite's pixel size, since pooled images may still carry
            // another sprite's size.
            objMarker.SetNativeSize();
            m_markers.Add(markerObject, objMarker);
        }

        private void LateUpdate()
        {
            m_removeCache.Clear();
            
            foreach (var (markerObject, marker) in m_markers)
            {
                // Destroyed objects are collected and removed after the loop, because removing
                // keys while enumerating the dictionary throws.
                if (markerObject == null)
                {
                    m_removeCache.Add(markerObject);
                    continue;
                }
                
                var targetPosition = markerObject.transform.position;
                var position = m_minimapUI.GetMinimapPosition(targetPosition, out var valid);
                marker.transform.position = position;
            }

            for (int i = 0; i < m_removeCache.Count; i++)
            {
                m_markers.Remove(m_removeCache[i]);
            }
        }
    }
}
