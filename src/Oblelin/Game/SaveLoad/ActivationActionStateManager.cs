/*
 * Keeps a map from UniqueId to an active flag inside a PersistentData container, so the map is
 * stored with the game data, and applies it on Execute by looking each id up in the
 * ReferenceManager and calling SetActive. Set adds or overwrites an entry, Unset drops one, and
 * OnDestroy clears the persistent store.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Unity.Properties;
using Unity.Serialization.Json;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    [SingletonHasGameData]
    public class ActivationActionStateManager : Singleton<ActivationActionStateManager>
    {
        [GeneratePropertyBag]
        internal class Data
        {
            public Dictionary<UniqueId, bool> ActivationStates = new Dictionary<UniqueId, bool>();
        }

        private PersistentData<Data> m_persistentData = new PersistentData<Data>();

        private Dictionary<UniqueId, bool> ActivationStates => m_persistentData.Data.ActivationStates;

        public ActivationActionStateManager()
        {
            m_persistentData.Setup(true);
        }

        public void Set(UniqueId id, bool value)
        {
            // Adds a new id or overwrites the stored flag, so setting the same id twice keeps only
            // the last value.
            if (ActivationStates.ContainsKey(id))
            {
                ActivationStates[id] = value;
            }
            else
            {
                ActivationStates.Add(id, value);
            }
        }

        internal void Execute()
        {
            foreach (var kvp in ActivationStates)
            {
                // Ids that don't resolve, or whose object has been destroyed, are skipped but stay
                // in the map for later calls.
                if (Singleton<ReferenceManager>.Instance.TryGet(kvp.Key, out GameObject gameObject) && gameObject != null)
                {
                    gameObject.SetActive(kvp.Value);
                }
            }
        }

        public void Unset(UniqueId id)
        {
            // Removing an id that was never set does nothing.
            ActivationStates.Remove(id);
        }

        protected override void OnDestroy()
        {
            m_persistentData.Clear();
        }
    }
}
