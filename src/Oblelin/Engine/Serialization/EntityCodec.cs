/*
 * Converts one entity to a SerializedEntity and back, using the shared EntityMap to translate
 * between entities and saved IDs and SerializationSettings to find a codec for each component
 * type. Encode sorts each codec's output into tags, buffers, shared components and plain
 * components by the component's kind. Decode replays those groups onto the entity the map resolves
 * for the saved ID, then lets an attached config validate the result.
 */
using System.Collections.Generic;
using Oblelin.Engine.Serialization.Codecs;
using Engine.GeneralECS.Runtime.Common;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Engine.Serialization
{
    internal class EntityCodec
    {
        /// <summary>
        /// The allocator is only used for the temporary component type array in Encode, which is
        /// disposed when that call ends.
        /// </summary>
        public EntityCodec(EntityMap entityMap, Allocator allocator = Allocator.Temp)
        {
            m_entityMap = entityMap;
            m_allocator = allocator;
        }

        /// <summary>
        /// initialCapacity sizes each of the four working lists, which grow past it as needed;
        /// their contents are copied into arrays on the returned object.
        /// </summary>
        public SerializedEntity Encode(EntityManager entityManager, Entity source, int initialCapacity = 8)
        {
            using var types = entityManager.GetComponentTypes(source, m_allocator);
            SerializedEntity data = new SerializedEntity()
            {
                ID = m_entityMap.GetId(entityManager, source)
            };
   
            var componentData = new List<DataContainer>(initialCapacity);
            var sharedComponentData = new List<DataContainer>(initialCapacity);
            var bufferData = new List<DataContainer>(initialCapacity);
            var tags = new List<Tag>(initialCapacity);

            var serializationSettings = SerializationSettings.Instance;
            
            foreach (var type in types)
            {
                var managedType = type.GetManagedType();

                // Ignored types are dropped silently, while types with no id or no codec are
                // logged and skipped, so an entity still encodes when some of its components are
                // unknown.
                if (serializationSettings.IsIgnored(managedType))
                {
                    continue;
                }

                if (!serializationSettings.TryGetTypeId(managedType, out var typeId))
                {
                    Debug.LogError($"[ECS_SERIALIZATION] {managedType.Name} was not found in serialization settings");
                    continue;
                }

                if (!serializationSettings.TryGetComponentCodec(typeId, out var codec))
                {
                    Debug.LogError($"[ECS_SERIALIZATION] {managedType.Name} codec was not found");
                    continue;
                }

                var container = codec.Encode(entityManager, source);

                // tag component
                if (container.Data == null)
                {
                    // A container with null Data is stored as a tag whatever the component's kind,
                    // so this check must stay ahead of the buffer and shared checks; only the type
                    // id is kept.
                    tags.Add(new Tag()
                    {
                        TypeId = container.TypeId
                    });
                    continue;
                }

                if (type.IsBuffer)
                {
                    bufferData.Add(container);
                    continue;
                }

                if (type.IsSharedComponent)
                {
                    sharedComponentData.Add(container);
                    continue;
                }

                componentData.Add(container);
            }
            
            data.Components = componentData.ToArray();
            data.SharedComponents = sharedComponentData.ToArray();
            data.Buffers = bufferData.ToArray();
            data.Tags = tags.ToArray();

            return data;
        }

        /// <summary>
        /// Tags are applied first, and the config check runs last, after components, shared
        /// components and buffers have all been decoded onto the entity.
        /// </summary>
        public Entity Decode(EntityManager entityManager, SerializedEntity source)
        {
            var entity = m_entityMap.GetEntity(entityManager, source.ID);

            // Decode tags
            DecodeTags(entityManager, source.Tags, entity);

            // Decode components
            DecodeComponents(entityManager, source.Components, entity);
            DecodeComponents(entityManager, source.SharedComponents, entity);
            DecodeComponents(entityManager, source.Buffers, entity);

            if (entityManager.HasComponent<ConfigComponent>(entity))
            {
                entityManager.GetSharedComponentData<ConfigComponent>(entity).Value.ValidateLoadedEntity(entityManager, entity);
            }
            
            return entity;
        }

        private void DecodeComponents(EntityManager entityManager, DataContainer[] container, Entity dest)
        {
            // A null group, such as an array absent from the saved data, is skipped.
            if (container == null)
            {
                return;
            }

            foreach (var cont in container)
            {
                if (SerializationSettings.Instance.TryGetComponentCodec(cont.TypeId, out var codec))
                {
                    codec.Decode(entityManager, cont, dest);
                }
                else
                {
                    // A missing codec is logged and that container is skipped; decoding goes on
                    // with the rest.
                    Debug.LogError($"Failed to decode component '{cont.TypeId}' '{cont.Data}'");
                }
            }
        }

        private void DecodeTags(EntityManager entityManager, Tag[] container, Entity dest)
        {
            if (container == null)
            {
                return;
            }

            foreach (var cont in container)
            {
                // Unlike DecodeComponents, a tag whose codec cannot be found is skipped without
                // logging.
                if(!SerializationSettings.Instance.TryGetComponentCodec(cont.TypeId, out var codec))
                {
                    continue;
                }
                
                // Tags carry no payload, so the codec gets a container holding only the type id.
                codec.Decode(entityManager, new DataContainer
                {
                    TypeId = cont.TypeId
                }, dest);
            }
        }

        private readonly EntityMap m_entityMap;
        private readonly Allocator m_allocator;
    }
}
