/*
 * Saves the per-tile entity buffer MapEntityData as a sparse map from tile index to EntityMap id,
 * plus the buffer length, skipping empty and destroyed entries. Decode rebuilds a buffer of that
 * length filled with Entity.Null and writes back each saved tile's entity, resolved through the
 * shared EntityMap, which creates new entities for ids it has not seen.
 */
using System.Collections.Generic;
using Oblelin.Engine.Serialization;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;

namespace Oblelin.Engine.Serialization.Codecs
{
    public class MapEntityDataCodec : IComponentCodec
    {
        EntityMap m_entityMap;

        public MapEntityDataCodec(EntityMap entityMap)
        {
            m_entityMap = entityMap;
        }

        private struct SerializedMapEntityData
        {
            public Dictionary<int, int> Data;
            public int Size;
        }

        public DataContainer Encode(EntityManager entityManager, Entity source)
        {
            var buff = entityManager.GetBuffer<MapEntityData>(source);
            SerializedMapEntityData mapEntityData = new SerializedMapEntityData()
            {
                Data = new Dictionary<int, int>(buff.Length),
                Size = buff.Length
            };

            for (int i = 0; i < buff.Length; i++)
            {
                var mapEntity = buff[i];

                // Only live, non-null entities are stored; e.g. a 4-tile buffer with entities on
                // tiles 0 and 3 saves Size 4 with keys 0 and 3.
                if (mapEntity.Value != Entity.Null && entityManager.Exists(mapEntity.Value))
                {
                    mapEntityData.Data.Add(i, m_entityMap.GetId(entityManager, mapEntity.Value));
                }
            }

            return new DataContainer
            {
                TypeId = SerializationSettings.Instance.GetTypeId(typeof(MapEntityData)),
                Data = mapEntityData
            };
        }

        public void Decode(EntityManager entityManager, DataContainer source, Entity dest)
        {
            var buff = entityManager.AddBuffer<MapEntityData>(dest);
            var parsedMapEntityData = (SerializedMapEntityData)source.Data;

            //Optimization for single heap allocation.
            buff.ResizeUninitialized(parsedMapEntityData.Size);
            for (int i = 0; i < parsedMapEntityData.Size; i++)
            {
                buff[i] = new MapEntityData() { Value = Entity.Null };
            }

            //Make sure the entity lookup buffer has as many elements as our chunk count.
            foreach (var kvp in parsedMapEntityData.Data)
            {
                // Resolving every id first may create entities, a structural change that
                // invalidates the buffer handle taken above.
                m_entityMap.GetEntity(entityManager, kvp.Value);
            }

            // Re-fetch the buffer after those entity creations so the writes below use a valid
            // handle.
            buff = entityManager.GetBuffer<MapEntityData>(dest);

            foreach (var kvp in parsedMapEntityData.Data)
            {
                var entity = m_entityMap.GetEntity(entityManager, kvp.Value);

                buff[kvp.Key] = new MapEntityData() { Value = entity };
            }
        }
    }
}
