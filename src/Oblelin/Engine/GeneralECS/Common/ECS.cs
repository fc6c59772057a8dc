using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.Serialization;
using Oblelin.Engine.Serialization.Codecs;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Engine.GeneralECS.Runtime.Common;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Unity.Collections;
using Unity.Core;
using Unity.Entities;
using Unity.Jobs;
using Unity.Serialization.Json;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Oblelin.Engine.GeneralECS.Common
{
    public static class ECSEvents
    {
        public static readonly EventBusEvent BEFORE_WORLD_DISPOSE = new EventBusEvent();
    }

    public static class ECS
    {
        // Queries
        static EntityQueryWrapper CONFIG_ENTITY_QUERY = new EntityQueryWrapper(CreateReadOnlyQuery<global::Engine.GeneralECS.Runtime.Common.ConfigComponent>);
        static EntityQueryWrapper PREFAB_QUERY = new EntityQueryWrapper(CreateReadWriteQuery<global::Engine.GeneralECS.Runtime.Common.AssetReferenceComponent>);
        static EntityQueryWrapper CURRENT_ZONE_QUERY = new EntityQueryWrapper(() =>
        {
            return EntityManager.CreateEntityQuery
            (
                ComponentType.ReadOnly<CurrentZoneComponent>(),
                ComponentType.ReadOnly<MapSettingsComponent>(),
                ComponentType.ReadOnly<MapTerrainData>(),
                ComponentType.ReadOnly<MapEntityData>(),
                ComponentType.ReadOnly<ZoneComponent>()
            );
        });

        private const int EXPECTED_ENTITY_COUNT = 2048;

        // 16MB
        private const int ECS_JSON_EXPECTED_SIZE = 16777216;

        public static void CreateWorld(string worldName)
        {
            if ( World.DefaultGameObjectInjectionWorld == null )
            {
                DefaultWorldInitialization.Initialize(worldName);
            }
        }

        public static void DestroyWorld()
        {
            EntityQueryWrapper.ResetQueries();

            EventBus.Dispatch(ECSEvents.BEFORE_WORLD_DISPOSE);
            
            if ( World.DefaultGameObjectInjectionWorld != null )
            {
                World.DefaultGameObjectInjectionWorld.Dispose();
            }
        }

        public static void Clear()
        {
            if ( WorldExists )
            {
                NativeArray<Entity> entities = PREFAB_QUERY.Query.ToEntityArray(Allocator.TempJob);
                
                foreach(var entity in entities) 
                {
                    var assetRef = ECS.GetShared<AssetReferenceComponent>(entity).Reference;
                    if (assetRef.IsValid()) assetRef.ReleaseAsset();
                }

                entities.Dispose();
            }
            
            DestroyWorld();
        }

        public static T GetExistingSystem<T>() where T : ComponentSystemBase
        {
            return World.DefaultGameObjectInjectionWorld.GetExistingSystem<T>();
        }

        public static Entity GetSingletonByConfig(ConfigId configId)
        {
            return GetSingletonByConfig(SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<EntityConfig>( configId) );
        }

        public static Entity GetSingletonByConfig(EntityConfig config)
        {
            SetupConfigFilter(config);
            
            return CONFIG_ENTITY_QUERY.Query.GetSingletonEntity();
        }

        public static bool TryGetSingletonByConfig(EntityConfig config, out Entity entity)
        {
            SetupConfigFilter(config);
            
            if ( !CONFIG_ENTITY_QUERY.Query.IsEmpty )
            {
                entity = CONFIG_ENTITY_QUERY.Query.GetSingletonEntity();
                return true;
            }
            entity = Entity.Null;
            return false;
        }

        public static NativeArray<Entity> GetEntitiesByConfig(ConfigId configId, Allocator allocator)
        {
            return GetEntitiesByConfig(SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<EntityConfig>(configId), allocator);
        }

        public static NativeArray<Entity> GetEntitiesByConfig(EntityConfig config, Allocator allocator)
        {
            SetupConfigFilter(config);
            
            return CONFIG_ENTITY_QUERY.Query.ToEntityArray(allocator);
        }

        static void SetupConfigFilter(EntityConfig config)
        {
            EntityQuery query = CONFIG_ENTITY_QUERY.Query;
            query.SetSharedComponentFilter(new global::Engine.GeneralECS.Runtime.Common.ConfigComponent{Value = config});
        }

        public static T GetObject<T>(Entity entity) where T : IComponentData
        {
            return EntityManager.GetComponentObject<T>(entity);
        }

        public static T Get<T>(Entity entity) where T : struct, IComponentData
        {
            return EntityManager.GetComponentData<T>(entity);
        }
        
        public static T GetShared<T>(Entity entity) where T : struct, ISharedComponentData
        {
            return EntityManager.GetSharedComponentData<T>(entity);
        }

        public static T GetConfig<T>(Entity entity) where T : EntityConfig
        {
            return EntityManagerHelper.GetConfig<T>(EntityManager, entity);
        }

        public static bool HasConfig<T>(Entity entity) where T : EntityConfig
        {
            return EntityManagerHelper.HasConfig<T>(EntityManager, entity);
        }

        public static bool Has<T>(Entity entity) where T : struct, IComponentData
        {
            return EntityManager.HasComponent<T>(entity);
        }

        public static bool HasObject<T>(Entity entity) where T : class, IComponentData
        {
            return EntityManager.HasComponent<T>(entity);
        }

        public static bool Add<T>(Entity entity, T component) where T : struct, IComponentData
        {
            return EntityManager.AddComponentData(entity, component);
        }

        public static bool Add<T>(Entity entity) where T : IComponentData
        {
            return EntityManager.AddComponent<T>(entity);
        }

        public static bool AddShared<T>(Entity entity, T component) where T : struct, ISharedComponentData
        {
            return EntityManager.AddSharedComponentData(entity, component);
        }

        public static void AddObject<T>(Entity entity, T component) where T : class
        {
            EntityManager.AddComponentObject(entity, component);
        }

        public static void Set<T>(Entity entity, T component) where T : struct, IComponentData
        {
            EntityManager.SetComponentData(entity, component);
        }

        public static void SetObject<T>(Entity entity, T component) where T : class, IComponentData
        {
            EntityManager.SetComponentData(entity, component);
        }

        public static DynamicBuffer<T> AddDynamicBuffer<T>(Entity entity) where T : struct, IBufferElementData
        {
            return EntityManager.AddBuffer<T>(entity);
        }

        public static DynamicBuffer<T> GetDynamicBuffer<T>(Entity entity) where T : struct, IBufferElementData
        {
            return EntityManager.GetBuffer<T>(entity);
        }

        public static bool HasDynamicBuffer<T>(Entity entity) where T : struct, IBufferElementData
        {
            return EntityManager.HasComponent<T>(entity);
        }

        public static bool Exists(this Entity entity)
        {
            return EntityManager.Exists(entity);
        }

        public static bool Remove<T>(Entity entity) where T : IComponentData
        {
            return EntityManager.RemoveComponent<T>(entity);
        }

        public static EntityQuery CreateReadOnlyQuery<T>()
        {
            return EntityManager.CreateEntityQuery(ComponentType.ReadOnly<T>());
        }

        public static EntityQuery CreateReadWriteQuery<T>()
        {
            return EntityManager.CreateEntityQuery(ComponentType.ReadWrite<T>());
        }

        public static EntityQuery GetEntityQuery(EntityQueryDesc desc)
        {
            return EntityManager.CreateEntityQuery(desc);
        }

        public static EntityQuery CurrentZoneQuery { get { return CURRENT_ZONE_QUERY.Query; } }

        public static EntityManager EntityManager { get { return World.DefaultGameObjectInjectionWorld.EntityManager; } }
        public static bool WorldExists { get { return World.DefaultGameObjectInjectionWorld != null; } }

        // Serialization

        public static void CollectData(in NativeArray<Entity> entities, out EntityMap entityMap, out SerializedWorld serializedWorld, Allocator allocator = Allocator.Persistent)
        {
            EntityManager entityManager = EntityManager;
            entityMap = new EntityMap(EXPECTED_ENTITY_COUNT);

            // Codecs
            SingletonScriptableObject<SerializationSettings>.Instance.SetCodec(typeof(MapEntityData), new MapEntityDataCodec(entityMap));
            SingletonScriptableObject<SerializationSettings>.Instance.SetCodec(typeof(MapTerrainData), new MapTerrainDataCodec());

            // Serialize entities
            var encoder = new EntityCodec(entityMap, allocator);
            var serializedEntities = new List<SerializedEntity>(entities.Length);
            for (var i = 0; i < entities.Length; i++)
            {
                var entity = entities[i];
                var serialized = encoder.Encode(entityManager, entity, 32);
                if (serialized.ID <= 0)
                {
                    continue;
                }

                serializedEntities.Add(serialized);
            }

            serializedWorld = new SerializedWorld
            {
                Entities = serializedEntities.ToArray(),
                Time = entityManager.World.Time.ElapsedTime,
            };
        }

        public static byte[] Serialize(SerializedWorld serializedWorld, EntityMap entityMap, Allocator allocator = Allocator.TempJob)
        {
            var writer = new JsonWriter(allocator);
            try
            {
                var jsonParams = new JsonSerializationParameters
                {
                    InitialCapacity = /* 16MB */ ECS_JSON_EXPECTED_SIZE,
                    UserDefinedAdapters = new List<Unity.Serialization.Json.Adapters.IJsonAdapter>
                                          {
                                              new EntityAdapter(entityMap),
                                              new AssetReferenceAdapter(),
                                              new TimeDataAdapter(),
                                          },
                    #if OBLELIN_DEVELOPMENT
                    Minified = false,
                    #else
                    Minified = true,
                    #endif
                };
                JsonSerialization.ToJson(writer, serializedWorld, jsonParams);
                var json = writer.ToString();
                // for some weird reason, just writing bytes directly results in extra null characters at the end of the array.
                // serializing to string first, and then encoding the string to UTF8 gives correct results on load.
                return Encoding.UTF8.GetBytes(json);
            }
            finally
            {
                writer.Dispose();
            }
        }

        #if OBLELIN_DEVELOPMENT_OR_PERFORMANCE
        private static Stopwatch s_saveWorldStopwatch = new Stopwatch();
        #endif

        /// <summary>
        /// This method returns utf8 encoded json.
        /// </summary>
        public static byte[] Save(EntityManager entityManager, in NativeArray<Entity> entities, Allocator allocator = Allocator.Persistent)
        {
            #if OBLELIN_DEVELOPMENT_OR_PERFORMANCE
            s_saveWorldStopwatch.Restart();
            #endif
            // entityMap is created once for each clean world save.
            var entityMap = new EntityMap(EXPECTED_ENTITY_COUNT);

            // Codecs
            SingletonScriptableObject<SerializationSettings>.Instance.SetCodec(typeof(MapEntityData), new MapEntityDataCodec(entityMap));
            SingletonScriptableObject<SerializationSettings>.Instance.SetCodec(typeof(MapTerrainData), new MapTerrainDataCodec());

            // Serialize entities
            var encoder = new EntityCodec(entityMap, allocator);
            var serializedEntities = new List<SerializedEntity>(entities.Length);
            #if OBLELIN_DEVELOPMENT_OR_PERFORMANCE
            var encodeStopwatch = Stopwatch.StartNew();
            #endif
            for (var i = 0; i < entities.Length; i++)
            {
                var entity = entities[i];
                var serialized = encoder.Encode(entityManager, entity);
                if (serialized.ID <= 0)
                {
                    continue;
                }

                serializedEntities.Add(serialized);
            }

            var serializedWorld = new SerializedWorld
                                  {
                                      Entities = serializedEntities.ToArray(),
                                      Time = entityManager.World.Time.ElapsedTime,
                                  };
            #if OBLELIN_DEVELOPMENT_OR_PERFORMANCE
            encodeStopwatch.Stop();
            var serailizationStopwatch = Stopwatch.StartNew();
            #endif
            var writer = new JsonWriter(Allocator.Temp);
            try
            {
                var jsonParams = new JsonSerializationParameters
                {
                    InitialCapacity = /* 16MB */ ECS_JSON_EXPECTED_SIZE,
                    UserDefinedAdapters = new List<Unity.Serialization.Json.Adapters.IJsonAdapter>
                                          {
                                              new EntityAdapter(entityMap),
                                              new AssetReferenceAdapter(),
                                              new TimeDataAdapter()
                                          }
                };
                JsonSerialization.ToJson(writer, serializedWorld, jsonParams);
                var json = writer.ToString();
                #if OBLELIN_DEVELOPMENT_OR_PERFORMANCE
                serailizationStopwatch.Stop();
                s_saveWorldStopwatch.Stop();
                D.Log($"[SAVE] Time to save world: {s_saveWorldStopwatch.Elapsed.TotalMilliseconds:LOG_MILLISECONDS} ms");
                D.Log($"[SAVE] Time to encode entities: {encodeStopwatch.Elapsed.TotalMilliseconds:LOG_MILLISECONDS} ms");
                D.Log($"[SAVE] Time to serialize world: {serailizationStopwatch.Elapsed.TotalMilliseconds:LOG_MILLISECONDS} ms");
                #endif
                // for some weird reason, just writing bytes directly results in extra null characters at the end of the array.
                // serializing to string first, and then encoding the string to UTF8 gives correct results on load.
                return Encoding.UTF8.GetBytes(json);
            }
            finally
            {
                writer.Dispose();
            }
        }

        #if OBLELIN_DEVELOPMENT_OR_PERFORMANCE
        private static Stopwatch s_loadWorldStopwatch = new Stopwatch();
        #endif

        /// <summary>
        ///  This method takes utf8 encoded json.
        /// </summary>
        public static void Load(EntityManager entityManager, byte[] data)
        {
            #if OBLELIN_DEVELOPMENT_OR_PERFORMANCE
            s_loadWorldStopwatch.Restart();
            #endif
            var entityMap = new EntityMap(EXPECTED_ENTITY_COUNT);
            var decoder = new EntityCodec(entityMap, Allocator.Persistent);

            // Make sure codecs are setup
            SingletonScriptableObject<SerializationSettings>.Instance.SetCodec(typeof(MapEntityData), new MapEntityDataCodec(entityMap));
            SingletonScriptableObject<SerializationSettings>.Instance.SetCodec(typeof(MapTerrainData), new MapTerrainDataCodec());

            var stream = new MemoryStream(data);
            #if OBLELIN_DEVELOPMENT_OR_PERFORMANCE
            var deserializeJsonStopwatch = Stopwatch.StartNew();
            #endif
            SerializedWorld serializedWorld = default;
            JsonSerialization.TryFromJsonOverride(stream,
                                                  ref serializedWorld,
                                                  out var result,
                                                  new JsonSerializationParameters
                                                  {
                                                      // 4MB
                                                      InitialCapacity = 4194304,
                                                      UserDefinedAdapters = new List<Unity.Serialization.Json.Adapters.IJsonAdapter>
                                                                            {
                                                                                new EntityAdapter(entityMap),
                                                                                new AssetReferenceAdapter(),
                                                                                new TimeDataAdapter()
                                                                            }
                                                  });
            #if OBLELIN_DEVELOPMENT_OR_PERFORMANCE
            deserializeJsonStopwatch.Stop();
            #endif
            if ( !result.DidSucceed() )
            {
                #if OBLELIN_DEVELOPMENT_OR_PERFORMANCE
                s_loadWorldStopwatch.Stop();
                #endif
                UnityEngine.Debug.LogError("Can't load the save file!");
                return;
            }

            // Decode entities
            #if OBLELIN_DEVELOPMENT_OR_PERFORMANCE
            var deserializedStopwatch = Stopwatch.StartNew();
            #endif
            foreach (var entity in serializedWorld.Entities)
            {
                decoder.Decode(entityManager, entity);
            }
            #if OBLELIN_DEVELOPMENT_OR_PERFORMANCE
            deserializedStopwatch.Stop();
            s_loadWorldStopwatch.Stop();
            D.Log($"[LOAD] Time to load world: {s_loadWorldStopwatch.Elapsed.TotalMilliseconds:LOG_MILLISECONDS} ms");
            D.Log($"[LOAD] Time to deserialize json: {deserializeJsonStopwatch.Elapsed.TotalMilliseconds:LOG_MILLISECONDS} ms");
            D.Log($"[LOAD] Time to decode entities: {deserializedStopwatch.Elapsed.TotalMilliseconds:LOG_MILLISECONDS} ms");
            #endif

            // Restore world time
            entityManager.World.SetTime(new TimeData(serializedWorld.Time, 0f));
        }

        /// <summary>
        /// Creates a lifetime-scoped EntityCommandBuffer from this system.
        /// NOTE: Assumes the buffer is not needed for synchronous events - the data should be handled next frame
        /// </summary>
        /// <returns></returns>
        public static EntityCommandBuffer CreateEntityCommandBuffer()
        {
            return EntityManager.World.GetOrCreateSystem<EndSimulationEntityCommandBufferSystem>()
                .CreateCommandBuffer();
        }
    }
}
