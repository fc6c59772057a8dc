using System;
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Engine.Serialization.Codecs
{
    /// <summary>
    /// Used to keep track of entity references
    /// to support serializing hierarchies and re-mapping
    /// references on deserialize.
    /// </summary>
    public class EntityMap
    {
        /// <summary>
        /// The Encode/Decode maps contain references
        /// to the original entities. This means the Decode
        /// Map acts as our ID pool, and we can generate new
        /// IDs for entities by incrementing a simple counter.
        /// </summary>
        private Dictionary<Entity, int> m_encodeMap;

        /// <summary>
        /// See not on encode map.
        /// </summary>
        private Dictionary<int, Entity> m_decodeMap;

        /// <summary>
        /// We start the ID at the maximum non-global ID value,
        /// and iterate up to the max int.
        /// </summary>
        private int m_lastId = ushort.MaxValue;

        /// <summary>
        /// Both maps start with the same capacity because every entry is added to both of them
        /// together.
        /// </summary>
        public EntityMap(int initialCapacity = 10)
        {
            m_encodeMap = new Dictionary<Entity, int>(initialCapacity);
            m_decodeMap = new Dictionary<int, Entity>(initialCapacity);
        }

        /// <summary>
        /// Get an entity that was created via
        /// the entity map with a given ID with the
        /// context of a given entity manager.
        /// </summary>
        /// <param name="entityManager">The entity manager assigned to the load context</param>
        /// <returns>The entity with a given ID, or a new entity if it doesn't exist.</returns>
        public Entity GetEntity(EntityManager entityManager, int id)
        {
            // Any failure is logged and turned into Entity.Null, so one bad reference does not
            // stop the whole load.
            try
            {
                //-1 is the null entity.
                if (id == -1)
                    return Entity.Null;

                // An id seen for the first time gets a fresh entity, and later references to the
                // same id resolve to that entity.
                if (!m_decodeMap.ContainsKey(id))
                {
                    //Either this is invalid data being loaded or it's a result
                    //of an error while saving.
                    var entity = entityManager.CreateEntity();
                    // The entity is added to both maps so the entity and the id can each be looked
                    // up from the other.
                    m_decodeMap.Add(id, entity);
                    m_encodeMap.Add(entity, id);
                }

                return m_decodeMap[id];
            }
            catch(Exception ex)
            {
                Debug.LogException(ex);
                return Entity.Null;
            }

            
        }
        
        /// <summary>
        /// Builds a readable list of component names, such as "[A, B]", for error messages only.
        /// </summary>
        private string GetComponentsString(EntityManager entityManager, Entity entity)
        {
            if (!entityManager.Exists(entity))
            {
                return "[could not get the component list, the entity is invalid]";
            }
            using NativeArray<ComponentType> components = entityManager.GetComponentTypes(entity, Allocator.TempJob);
            string componentsString = "[";
            for (int i = 0; i < components.Length; i++)
            {
                ComponentType component = components[i];
                string componentName = component.GetManagedType().Name;
                componentsString += componentName;
                if (i < components.Length - 1)
                {
                    componentsString += ", ";
                }
            }
            componentsString += "]";
            return componentsString;
        }
        
		/// <summary>
        /// For reading, assumes the save entity was already assigned an ID during encoding.
        /// </summary>
		/// <param name="entity">The save entity to get the unique ID of for serializing</param>
        /// <returns>The ID that was set during the encoding process for the featured entity, errors if the entity was not set</returns>
        public int GetId(Entity entity)
        {
            // Entity.Null always maps to -1, matching GetEntity, which turns -1 back into
            // Entity.Null.
            if (entity == Entity.Null)
            {
                return -1;
            }
            if (m_encodeMap.TryGetValue(entity, out int id))
            {
                return id;
            }

            // An unknown entity is only logged, not added to the maps, and the caller gets -1
            // back.
            if (!entity.Exists())
            {
                Debug.LogError($"Entity ({entity}) was destroyed");
            }
            else
            {
                string entityHash = string.Empty;
                Debug.LogError($"Entity ({entityHash}:{entity}) doesn't have [{nameof(SaveEntityComponent)}] and it will not be saved");
            }
            return -1;
        }

        /// <summary>
        /// For saving, will create a new unique ID if one doesn't exist yet.
        /// </summary>
        /// <param name="entityManager">The EntityManager to assign a unique EntityID and EntityGlobalId (if applicable)</param>
        /// <param name="entity">The Save Entity to get the assigned Unique ID of</param>
        /// <returns>The full ID of the entity</returns>
        public int GetId(EntityManager entityManager, Entity entity)
        {
            // Errors are logged and give -1, so the reference is saved as a null entity.
            try
            {
                if (entity == Entity.Null)
                {
                    return -1;
                }
                
                //We can't serialize null entities.
                if (!entityManager.Exists(entity))
                {
                    Debug.LogError($"Entity {entity} was destroyed but it's being saved");
                    return -1;
                }

                // A missing SaveEntityComponent is only logged; the entity still gets an id, and
                // the save carries on.
                if (!entityManager.HasComponent<SaveEntityComponent>(entity))
                {
                    string entityHash = string.Empty;
                    string entityComponentString = GetComponentsString(entityManager, entity);
                    Debug.LogError($"Entity [{entityHash}:{entity}] does not have a [{nameof(SaveEntityComponent)}] but is being " +
                                   $"referenced in a save. Components=${entityComponentString}");
                }

                if (!m_encodeMap.ContainsKey(entity))
                {
                    //Use PersistentEntityComponent id if set.
                    int id;
                    // Persistent ids keep the same value across saves. If one equals an id already
                    // handed out, Add throws and the catch returns -1.
                    if (entityManager.HasComponent<PersistentEntityComponent>(entity))
                    {
                        id = entityManager.GetComponentData<PersistentEntityComponent>(entity).Id;
                    }
                    else
                    {
                        // Counter ids start at ushort.MaxValue (65535) and count up, so the first
                        // three generated ids are 65535, 65536 and 65537.
                        id = m_lastId++;
                    }

                    m_decodeMap.Add(id, entity);
                    m_encodeMap.Add(entity, id);
                }

                return m_encodeMap[entity];
            }
            catch(Exception ex)
            {
                Debug.LogException(ex);
                return -1;
            }
            
        }
    }
}
