/*
 * Keeps a static registry of every enabled marker object that should show an icon on the minimap.
 * Enabling adds the object and raises ObjectAdded; disabling removes it and raises ObjectRemoved,
 * so listeners can mirror the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class MinimapGenericMarkerObject : MonoBehaviour
    {
        [SerializeField] private Sprite m_icon;
        
        public Sprite Icon => m_icon;

        private static List<MinimapGenericMarkerObject> m_objects = new List<MinimapGenericMarkerObject>();
        public static IReadOnlyList<MinimapGenericMarkerObject> Objects => m_objects;
        
        public static event Action<MinimapGenericMarkerObject> ObjectAdded;
        public static event Action<MinimapGenericMarkerObject> ObjectRemoved;
        
        [RuntimeInitializeOnLoadMethod]
        private static void ClearObjects()
        {
            m_objects.RemoveAll(o => o == null);
        }

        private void OnEnable()
        {
            m_objects.Add(this);
            ObjectAdded?.Invoke(this);
        }

        private void OnDisable()
        {
            m_objects.Remove(this);
            ObjectRemoved?.Invoke(this);
        }
    }
}
