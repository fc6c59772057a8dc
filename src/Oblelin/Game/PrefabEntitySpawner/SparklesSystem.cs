/*
 * Keeps one spatial quad tree of sparkle entities per zone and creates sparkle entities from spawn
 * requests. Trees are registered either by RegisterZones, for zones whose zone config has an
 * ObjectsSpawnerComponent, or on demand in OnUpdate when a zone entity with a
 * RequestSpawnSparklesComponent has no tree yet. Each update first finishes setting up sparkle
 * entities marked with CreatedZoneObjectComponent and inserts them into their zone's tree, then
 * handles pending spawn requests. GetSparkles, AddSparkle and RemoveSparkle index the dictionary
 * directly, so the zone's tree must already be registered when they are called.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.Transform;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Localization.Zone;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.PrefabEntitySpawner
{
     [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
     public class SparklesSystem : MainThreadSystemBase
     {
          /// <summary>
          /// Passed to the QuadTree constructor as its per-node item limit.
          /// </summary>
          private const int MAX_RESOURCES_PER_TREE_NODE = 100;
          /// <summary>
          /// Tree capacity is max(spawnPoints * 4, 100): for example, 10 spawn points give 40,
          /// which is raised to 100, while 50 spawn points give 200.
          /// </summary>
          public const int TREE_CAPACITY_MULTIPLIER = 4;
          public const int MIN_TREE_CAPACITY = 100;
          
          /// <summary>
          /// Holds at most one tree per zone, because RegisterTree adds entries with
          /// Dictionary.Add, which rejects a key that is already present.
          /// </summary>
          private readonly Dictionary<ConfigId, QuadTree<Entity>> m_zoneToTree = 
               new Dictionary<ConfigId, QuadTree<Entity>>();

          /// <summary>
          /// Throws KeyNotFoundException for a zone with no registered tree; TryGetSparkles is the
          /// form that does not throw.
          /// </summary>
          public QuadTree<Entity> GetSparkles(ConfigId zoneId)
          {
               return m_zoneToTree[zoneId];
          }
          
          public bool TryGetSparkles(ConfigId zoneId, out QuadTree<Entity> tree)
          {
               return m_zoneToTree.TryGetValue(zoneId, out tree);
          }

          public void AddSparkle(ConfigId zoneId, Entity entity, Vector3 position)
          {
               m_zoneToTree[zoneId].AddItem(position, entity);
          }
          
          public void RemoveSparkle(ConfigId zoneId, Entity entity)
          {
               m_zoneToTree[zoneId].RemoveItem(entity);
          }
        
          /// <summary>
          /// The tree spans from the origin to mapSize. Registering the same zone a second time
          /// throws ArgumentException from Dictionary.Add.
          /// </summary>
          public QuadTree<Entity> RegisterTree(ConfigId zone, int capacity, 
               int2 mapSize)
          {
               
               var tree = new QuadTree<Entity>(float2.zero, mapSize, 
                    capacity, MAX_RESOURCES_PER_TREE_NODE);
               m_zoneToTree.Add(zone, tree);
               return tree;
          }
          
          /// <summary>
          /// Builds the entity from the SparkleEntityConfig found under configId and tags it with
          /// its start position, zone and biome. The entity is not added to any tree here.
          /// </summary>
          private Entity Spawn(ConfigId biomeConfigId, Vector3 position,
               ConfigId configId, ConfigId zone)
          {
               var entity = SingletonScriptableObject<ObjectDatabase>.Instance
                    .GetObject<SparkleEntityConfig>(configId).CreateEntity();
               
               EntityManager.AddComponentData(entity, 
                    new InitSparkleComponent(){
                         Position = position
                    }
               );
               
               EntityManager.AddSharedComponentData(entity, 
                    new ZoneComponent(){
                         Zone = zone
                    }
               );
               
               EntityManager.AddSharedComponentData(entity, 
                    new PrefabEntityBiomeComponent()
                    {
                         ConfigId = biomeConfigId
                    }
               );

               return entity;
          }
          
          /// <summary>
          /// Each zone should be registered only once, and before OnUpdate has created a tree for
          /// it, since RegisterTree fails on a zone that already has one. Zones without an
          /// ObjectsSpawnerComponent get no tree.
          /// </summary>
          public void RegisterZones()
          {
               Entities
                    .WithoutBurst()
                    .WithAll<ZoneComponent, MapSettingsComponent>()
                    .ForEach((Entity entity, in ZoneComponent zoneComponent, in MapSettingsComponent mapSettingsComponent) =>
                    {
                         var zone = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<Zone>(zoneComponent.Zone);
                         
                         if (!zone.TryGetComponent<ObjectsSpawnerComponent>(out var objectsSpawnerComponent))
                         {
                              return;
                         }
                         
                         var spawnPoints = objectsSpawnerComponent.ObjectsSpawnerConfig.SpawnPoints;
                          
                         // A null spawn point list counts as zero, so capacity falls back to
                         // MIN_TREE_CAPACITY.
                         var capacity = math.max(
                              spawnPoints == null ? 0 : spawnPoints.Count * TREE_CAPACITY_MULTIPLIER,
                              MIN_TREE_CAPACITY);
                         
                         RegisterTree(zoneComponent.Zone, capacity, mapSettingsComponent.MapSize);
                    })
                    .Run();
          }
          
          protected override void OnUpdate()
          {
               // Structural changes are enabled because components are added and removed inside
               // the loop.
               Entities
                    .WithoutBurst()
                    .WithStructuralChanges()
                    .WithAll<SparkleComponent, 
                         CreatedZoneObjectComponent>()
                    .ForEach((Entity entity, in CreatedZoneObjectComponent createdZoneObjectComponent) =>
                    {
                         EntityManager.AddSharedComponentData(entity, 
                              new ZoneComponent(){
                                   Zone = createdZoneObjectComponent.ZoneId
                              }
                         );
                         
                         // Translation, Rotation and LocalToWorld are added alongside
                         // StaticTransformComponent so the entity has a full transform set at the
                         // created position.
                         EntityManager.AddComponentData(entity, new StaticTransformComponent());
                    
                         EntityManager.AddComponentData(entity, 
                              new Translation(){
                                   Value = createdZoneObjectComponent.Position
                              }
                         );
                    
                         EntityManager.AddComponentData(entity,
                              new Rotation(){
                                   Value = createdZoneObjectComponent.Rotation
                              }
                         );
                         
                         EntityManager.AddComponentData(entity, new LocalToWorld());
                         
                         // The zone in CreatedZoneObjectComponent must already have a registered
                         // tree, or this lookup throws.
                         AddSparkle(createdZoneObjectComponent.ZoneId, entity, 
                              createdZoneObjectComponent.Position);
                         
                         // Removing the marker ensures each created sparkle is set up and inserted
                         // into its tree only once.
                         EntityManager.RemoveComponent<CreatedZoneObjectComponent>(entity);
                    })
                    .Run();
               
               Entities
                    .WithoutBurst()
                    .WithStructuralChanges()
                    .WithAll<ZoneComponent, MapSettingsComponent, RequestSpawnSparklesComponent>()
                    .ForEach((
                         Entity entity, 
                         in ZoneComponent zoneComponent, 
                         in MapSettingsComponent mapSettingsComponent,
                         in RequestSpawnSparklesComponent requestSpawnResourcesComponent) =>
                    {
                         // Registers the tree on demand, so a spawn request works even when
                         // RegisterZones never covered this zone.
                         if(!m_zoneToTree.TryGetValue(zoneComponent.Zone, out var _))
                         {
                              // Unlike in RegisterZones, SpawnPoints is read here without a null
                              // check.
                              var capacity = math.max(
                                   requestSpawnResourcesComponent.SpawnPoints.Count * TREE_CAPACITY_MULTIPLIER,
                                   MIN_TREE_CAPACITY);

                              RegisterTree(zoneComponent.Zone, capacity, mapSettingsComponent.MapSize);
                         }

                         foreach (var spawnPoint in requestSpawnResourcesComponent.SpawnPoints)
                         {
                              // A spawn point with no biome config produces no sparkle.
                              if (spawnPoint.BiomeConfig == null)
                              {
                                   continue;
                              }
                              
                              var configId = spawnPoint.BiomeConfig.GetRandomSpawn();
                              
                              // GetRandomSpawn can yield ConfigId.Empty, meaning nothing is
                              // spawned at this point.
                              if (configId == ConfigId.Empty)
                              {
                                   continue;
                              }

                              Spawn(spawnPoint.BiomeConfig.Id, spawnPoint.Position, 
                                   configId, zoneComponent.Zone);
                         }
                         
                         // Swapping the request marker for SparklesSpawnedComponent means the
                         // request is processed only once, and it leaves a tag showing that
                         // spawning has finished.
                         EntityManager.RemoveComponent<RequestSpawnSparklesComponent>(entity);
                         EntityManager.AddComponent<SparklesSpawnedComponent>(entity);
                    }).Run();
          }
     }
}
