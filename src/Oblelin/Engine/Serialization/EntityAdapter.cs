using System;
using Oblelin.Engine.Serialization.Codecs;
using Unity.Entities;
using Unity.Serialization.Json;
using Unity.Serialization.Json.Adapters;
using UnityEngine;

namespace Oblelin.Engine.Serialization
{
    /// <summary>
    /// Writes entities as integer ids from the entity map and reads them back through the same map,
    /// so saved references survive a reload.
    /// </summary>
    public class EntityAdapter : IJsonAdapter<Entity>
    {
        public EntityAdapter(EntityMap entityMap)
        {
            m_entityMap = entityMap;
        }

        public void Serialize(JsonStringBuffer writer, Entity value)
        {
            var id = m_entityMap.GetId(value);
            writer.Write(id);
        }

        /// <summary>
        /// Reads always resolve against the default injection world. Any lookup failure is logged
        /// and yields Entity.Null, so one bad reference does not abort the whole load.
        /// </summary>
        public Entity Deserialize(SerializedValueView view)
        {
            try
            {
                var entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
                return m_entityMap.GetEntity(entityManager, view.AsInt32());
            }
            catch (Exception e)
            {
                // workaround, because in some places (in other systems) it's throwing an exception and the flow is stopping instead of just printing the error
                Debug.LogException(e);
                return Entity.Null;
            }
        }

        private EntityMap m_entityMap;
    }
}
