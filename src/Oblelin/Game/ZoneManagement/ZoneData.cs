/*
 * Stores per-zone state for interactables, destructibles and scriptable events, each in its own
 * dictionary keyed by UniqueId. Each getter creates and stores a new default entry for an unknown
 * id, so lookups never fail and every id that is read gets an entry. Each setter adds a new entry
 * or overwrites the existing one.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.Destructibles;
using Oblelin.Game.Interactions;
using UnityEngine;

namespace Oblelin.Game.ZoneManagement
{
    [Serializable]
    public class ZoneData
    {
        [SerializeField]
        private Dictionary<UniqueId, InteractableObjectData> m_interactables = new();
        
        [SerializeField]
        private Dictionary<UniqueId, DestructibleData> m_destructibles = new();
        
        [SerializeField]
        private Dictionary<UniqueId, ScriptableEventData> m_scriptableEvents = new();
        
        /// <summary>
        /// The indexer adds a new entry or replaces the existing one for this id.
        /// </summary>
        public void SetInteractable(UniqueId id, InteractableObjectData data)
        {
            m_interactables[id] = data;
        }

        /// <summary>
        /// For an unknown id, a new InteractableObjectData is stored before being returned, so
        /// later reads of the same id find that entry.
        /// </summary>
        public InteractableObjectData GetInteractable(UniqueId id)
        {
            if (!m_interactables.ContainsKey(id))
            {
                m_interactables.Add(id, new InteractableObjectData());
            }

            return m_interactables[id];
        }
        
        /// <summary>
        /// Same get-or-create rule as GetInteractable, applied to destructibles.
        /// </summary>
        public DestructibleData GetDestructible(UniqueId id)
        {
            if (!m_destructibles.ContainsKey(id))
            {
                m_destructibles.Add(id, new DestructibleData());
            }

            return m_destructibles[id];
        }
        
        public void SetDestructible(UniqueId id, DestructibleData data)
        {
            m_destructibles[id] = data;
        }
        
        /// <summary>
        /// Same get-or-create rule, applied to scriptable events.
        /// </summary>
        public ScriptableEventData GetScriptableEvent(UniqueId id)
        {
            if (!m_scriptableEvents.ContainsKey(id))
            {
                m_scriptableEvents.Add(id, new ScriptableEventData());
            }

            return m_scriptableEvents[id];
        }
        
        public void SetScriptableEvent(UniqueId id, ScriptableEventData data)
        {
            m_scriptableEvents[id] = data;
        }
    }
}
