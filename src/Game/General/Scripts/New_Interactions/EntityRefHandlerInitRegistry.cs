/*
 * Records which ECS entity was spawned for each GameObject and lets callers wait for it. A
 * listener fires when the spawn event for its GameObject arrives, or at once if the spawn already
 * happened. Both maps are wiped on game clear and on any zone unload, which forgets earlier spawns
 * and drops their listeners.
 */
namespace Game.General.Scripts.New_Interactions
{
    using System;
    using System.Collections.Generic;
    using Oblelin.Engine.Events;
    using Oblelin.Engine.GeneralECS.Common;
    using Oblelin.Engine.ZoneManagement;
    using Oblelin.Game;
    using Unity.Entities;
    using UnityEngine;
    using UnityEngine.Rendering;
    using ZoneGameEvents = Oblelin.Engine.ZoneManagement.ZoneEvents;

    public static class EntityRefHandlerInitRegistry
    {
        private static Dictionary<GameObject, Entity> m_initialized = new Dictionary<GameObject, Entity>();

        private static Dictionary<GameObject, HashSet<Action<(Entity, GameObject)>>> m_listeners =
            new Dictionary<GameObject, HashSet<Action<(Entity, GameObject)>>>();

        public static void Clear()
        {
            m_initialized = new Dictionary<GameObject, Entity>();
            m_listeners = new Dictionary<GameObject, HashSet<Action<(Entity, GameObject)>>>();
        }

        /// <summary>
        /// Unity calls this once at runtime load, so the event subscriptions exist without any
        /// scene object.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void Setup()
        {
            Clear();
            EventBus.AddListener(GameEvents.CLEAR_GAME, OnClearGame);
            EventBus.AddListener<(Entity, GameObject)>(SpawnSystemEvents.ENTITY_SPAWNED, EntitySpawned);
            EventBus.AddListener<Zone>(ZoneGameEvents.ON_AFTER_ZONE_UNLOAD, OnZoneUnloaded);
        }

        private static void OnClearGame()
        {
            Clear();
        }

        private static void OnZoneUnloaded(Zone zone)
        {
            Clear();
        }

        private static void EntitySpawned((Entity entity, GameObject gameObject) data)
        {
            // Dictionary.Add throws if the same GameObject is reported twice before a clear.
            m_initialized.Add(data.gameObject, data.entity);
            if (m_listeners.ContainsKey(data.gameObject)) Invoke(data);
        }

        public static void AddListener(GameObject gameObject, Action<(Entity entity, GameObject gameObject)> listener)
        {
            AddListenerInternal(gameObject, listener);

            // A listener added after the spawn is called right away and stays registered until
            // RemoveListener or a clear.
            if (m_initialized.ContainsKey(gameObject))
            {
                Entity entity = m_initialized[gameObject];
                listener((entity, gameObject));
            }
        }

        public static void RemoveListener(GameObject gameObject, Action<(Entity, GameObject)> listener)
        {
            // An emptied set stays in the map, so a later spawn still calls Invoke with zero
            // listeners.
            if (m_listeners.ContainsKey(gameObject)) m_listeners[gameObject].Remove(listener);
        }

        private static void AddListenerInternal(GameObject gameObject,
            Action<(Entity entity, GameObject gameObject)> listener)
        {
            if (!m_listeners.ContainsKey(gameObject))
            {
                m_listeners.Add(gameObject, new HashSet<Action<(Entity, GameObject)>>());
            }

            m_listeners[gameObject].Add(listener);
        }

        /// <summary>
        /// Listeners are copied into a pooled list before calling, so a listener may add or remove
        /// listeners without changing the set being enumerated. Slots are nulled so the pooled list
        /// keeps no delegates.
        /// </summary>
        private static void Invoke((Entity entity, GameObject gameObject) data)
        {
            HashSet<Action<(Entity, GameObject)>> set = m_listeners[data.gameObject];
            var list = ListPool<Action<(Entity, GameObject)>>.Get();
            int count = PrepareInvoke(set, list);

            for (int i = 0; i < count; i++)
            {
                list[i].Invoke(data);
                list[i] = null;
            }

            ListPool<Action<(Entity, GameObject)>>.Release(list);
        }

        private static int PrepareInvoke(HashSet<Action<(Entity, GameObject)>> listeners,
            List<Action<(Entity, GameObject)>> destination)
        {
            int count = listeners.Count;
            foreach (var listener in listeners)
            {
                destination.Add(listener);
            }

            return count;
        }
    }
}
