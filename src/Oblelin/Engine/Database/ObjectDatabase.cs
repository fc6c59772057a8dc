/*
 * A singleton ScriptableObject that serves the database objects held in a UnityObjectsStorage
 * asset. OnEnable drops destroyed or missing entries from storage, then builds a list of enabled
 * objects and a dictionary from id to object. An object counts as enabled when it has no state
 * entry or its state says enabled. The lookup methods read those two collections, so they reflect
 * storage as of the last OnEnable. GetObjectsCached instead filters storage through a per-type
 * static cache keyed by call site, and that cache lasts until DiscardCache.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.Database
{
    [CreateAssetMenu(menuName = "Oblelin/Engine/Database/Object Database")]
    public class ObjectDatabase : SingletonScriptableObject<ObjectDatabase>, IObjectDatabase
    {
        [SerializeField]
        private UnityObjectsStorage m_storage = null;

        private              List<DatabaseObject>                 m_enabledObjects = null;
        private              Dictionary<ConfigId, DatabaseObject> m_dictionary = null;

        [OdinSerialize]
        private Dictionary<ConfigId, DatabaseObjectState> m_objectStates;
        
        private void OnEnable()
        {
            // An absent state map means no object has a state entry, so every object loads as
            // enabled.
            if (m_objectStates == null)
            {
                m_objectStates = new Dictionary<ConfigId, DatabaseObjectState>();
            }

            // This must run first: InitializeCollections reads c.Id inside its FindAll predicate
            // before its own null check, so a null entry would throw there.
            RemoveNullObjects();
            InitializeCollections(m_storage.Objects, m_objectStates);
        }
        
        #region API
        
        public DatabaseObject GetObject(ConfigId targetId)
        {
            if (m_dictionary.TryGetValue(targetId, out var targetObject))
            {
                return targetObject;
            }

            return null;
        }

        public TObject GetObject<TObject>(ConfigId targetId)
            where TObject : class, IDatabaseObject
        {
            if (m_dictionary.TryGetValue(targetId, out var targetObject))
            {
                // A stored object of another type gives null, the same result as a missing id.
                return targetObject as TObject;
            }

            return default(TObject);
        }
        
        public ICollection<DatabaseObject> GetObjects()
        {
            // Returns the live enabled list, not a copy, so a caller that changes it changes what
            // later list queries see.
            return m_enabledObjects;
        }

        public ICollection<TValue> GetObjectsList<TValue>(ICollection<TValue> dest = null, Predicate<TValue> predicate = null)
            where TValue : class, IDatabaseObject
        {
            // A given dest is appended to, not cleared.
            if (dest == null)
            {
                dest = new List<TValue>();
            }

            GetObjects(dest, predicate);
            return dest;
        }

        private void GetObjects<TValue>(ICollection<TValue> dest, Predicate<TValue> predicate)
            where TValue : class, IDatabaseObject
        {
            // Only enabled objects reach dest, in list order, and a null predicate keeps every
            // object of type TValue.
            for (int i = 0; i < m_enabledObjects.Count; i++)
            {
                if (m_enabledObjects[i] is TValue unit)
                {
                    if (predicate == null || predicate(unit))
                    {
                        dest.Add(unit);
                    }
                }
            }
        }
        
        public IReadOnlyList<DatabaseObject> GetObjectsById(IEnumerable<ConfigId> ids)
        {
            var result = new List<DatabaseObject>();
            // The result follows the order of ids. An unknown id is logged and skipped, so the
            // result can be shorter than ids, and a repeated id appears once for each occurrence.
            foreach (var id in ids)
            {
                if (m_dictionary.TryGetValue(id, out var databaseObject))
                {
                    if (databaseObject == null)
                    {
                        Debug.LogWarning($"Type missmatch for '{id}' Object");
                    }

                    result.Add(databaseObject);
                }
                else
                {
                    Debug.LogWarning($"Object with id '{id}' was not found");
                }
            }
            return result;
        }
        
        public HashSet<ConfigId> GetAllIds()
        {
            // Returns a new set holding only the ids of enabled objects that survived duplicate
            // pruning.
            return new HashSet<ConfigId>(m_dictionary.Keys);
        }

        public bool IsCompatible(object target)
        {
            return target is DatabaseObject;
        }

        DatabaseObject IObjectDatabase.Get(ConfigId id)
        {
            if (m_dictionary.TryGetValue(id, out var targetObject))
            {
                return targetObject;
            }

            return null;
        }

        /// <summary>
        /// Disabled objects and dropped duplicates aren't in the dictionary, so Exists returns
        /// false for them.
        /// </summary>
        public bool Exists(ConfigId id)
        {
            return m_dictionary.ContainsKey(id);
        }

        #endregion

        #region Internal
        
        public void RemoveNullObjects()
        {
            // Casting to UnityEngine.Object selects Unity's overloaded ==, which also treats
            // destroyed or missing asset references as null. This edits the storage asset's list
            // in place.
            m_storage.Objects.RemoveAll(o => (UnityEngine.Object)o == null);
        }

        private void InitializeCollections(List<DatabaseObject> databaseObjects, Dictionary<ConfigId, DatabaseObjectState> stateMap)
        {
            // Example: with states {A: disabled} and storage [A, B, C], the result is [B, C],
            // because B and C have no entry and default to enabled.
            m_enabledObjects = databaseObjects.FindAll(c => (!stateMap.TryGetValue(c.Id, out var state) || state.IsEnabled));
            
            m_dictionary = new Dictionary<ConfigId, DatabaseObject>(databaseObjects.Count);
            // Walks backwards so that RemoveAt doesn't shift indices still to be visited. With
            // duplicate ids, the later list entry is met first and kept: for [X(id 1), Y(id 1)], Y
            // goes into the dictionary and X is logged and removed from the enabled list.
            for (int i = m_enabledObjects.Count - 1; i >= 0; i--)
            {
                var container = m_enabledObjects[i];
                if (container == null)
                {
                    m_enabledObjects.RemoveAt(i);
                    continue;
                }

                if (!m_dictionary.ContainsKey(container.Id))
                {
                    m_dictionary.Add(container.Id, container);
                }
                else
                {
                    Debug.LogWarning($"Database object with id '{container.Id}' already exists in the database. Object: '{container.name}'", container);
                    m_enabledObjects.RemoveAt(i);
                }
            }
        }
        #endregion

        #region Objects Cache

        /// <summary>
        /// Returns the same live list as GetObjects, typed as IList.
        /// </summary>
        public IList<DatabaseObject> GetAll()
        {
            return this.m_enabledObjects;
        }
        
        /// <summary>
        /// Results are cached per TObject and per calling file and line. The first call from a line
        /// runs its predicate and stores the list, and later calls from that line get the stored
        /// list without running their predicate. The filtering reads storage and states directly,
        /// so it doesn't get the duplicate-id pruning that the enabled list gets.
        /// </summary>
        public IReadOnlyList<TObject> GetObjectsCached<TObject>(
            Func<TObject, bool> predicate = null,
            [CallerLineNumber] int lineNumber = 0,
            [CallerFilePath] string fileName = null)
            where TObject : DatabaseObject
        {
            return DatabaseFilter<TObject>.GetObjects(
                new FilterData<TObject>
                {
                    Predicate = predicate,
                    Id = new FilterId
                    {
                        FileName = fileName,
                        LineNumber = lineNumber,
                    }
                },
                m_storage.Objects,
                m_objectStates);
        }

        /// <summary>
        /// Empties the cached results of every TObject type used so far, across all database
        /// instances, so each call site's next GetObjectsCached call filters again.
        /// </summary>
        public void DiscardCache()
        {
            DatabaseFiltersManager.Cleanup();
        }

        #endregion
    }
}
