/*
 * Builds, for each zone entity with terrain, the list of spawn points where a sparkle may
 * reappear, and attaches it to that entity as a RequestSpawnSparklesComponent. Updates run only
 * while a NextDayComponent singleton exists. A point qualifies only when four conditions hold: it
 * has a biome config, both that config and the point allow next-day respawn, the unlock
 * requirements are met, and its grid cell has no foundation. It must also have no tracked sparkle
 * within TEST_RADIUS.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Phase;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;

namespace Oblelin.Game.PrefabEntitySpawner
{
  public class SparklesRespawnSystem : MainThreadSystemBase
  {
    private SparklesSystem m_sparklesSystem;
    private EntityQuery m_zoneEntityQuery;

    /// <summary>
    /// Radius around a spawn point inside which any existing sparkle blocks a respawn there.
    /// </summary>
    private const float TEST_RADIUS = 2f;
    
    protected override void OnCreate()
    {
      base.OnCreate();

      m_zoneEntityQuery = EntityManager.CreateEntityQuery(ComponentType.ReadOnly<ZoneEntityComponent>(), ComponentType.ReadOnly<ZoneComponent>());
      m_sparklesSystem = World.GetOrCreateSystem<SparklesSystem>();
      RequireSingletonForUpdate<NextDayComponent>();
    }

    private Entity GetZoneEntity(ConfigId zone)
    {
      // Narrows the query to entities whose shared ZoneComponent matches the given zone.
      // GetSingletonEntity then expects exactly one match.
      m_zoneEntityQuery.SetSharedComponentFilter(new ZoneComponent
      {
        Zone = zone
      });
      
      return m_zoneEntityQuery.GetSingletonEntity();
    }
    
    private List<PrefabEntitySpawnPoint> GetAvailableSpawnPoints(
      ObjectsSpawnerConfig spawnerConfig, ConfigId zoneId)
    {
      var result = new List<PrefabEntitySpawnPoint>();
      var zoneEntity = GetZoneEntity(zoneId);
      var mapSettingsComponent = EntityManager.GetComponentData<MapSettingsComponent>(zoneEntity);
      var mapTerrainData = GetBufferFromEntity<MapTerrainData>()[zoneEntity];
      var sparkles = m_sparklesSystem.GetSparkles(zoneId);
      
      foreach (var spawnPoint in spawnerConfig.SpawnPoints)
      {
        // Points without a biome config are skipped by the next check.
        var config = spawnPoint.BiomeConfig;

        if(config == null)
        {
          continue;
        }
        
        if(!config.TryRespawnOnNextDay || !spawnPoint.TryRespawnOnNextDay)
        {
          continue;
        }

        if(!config.UnlockRequirements.AreAllRequirementsMet())
        {
          continue;
        }

        // Converts the spawn point's world position to a grid cell, then to a buffer index, for
        // the same foundation test used when sparkles are first spawned.
        var gridIndex = BasePlanningUtils.WorldToGrid(spawnPoint.Position).GridToIndex(mapSettingsComponent.MapSize);
        var foundationType = mapTerrainData[gridIndex].FoundationType;
        
        if(foundationType != FoundationType.None)
        {
          continue;
        }

        // QueryPoints returns a Temp native collection that the using block disposes. A single hit
        // within the radius rejects the point.
        using (var nearSparkles = sparkles.QueryPoints(spawnPoint.Position, TEST_RADIUS, Allocator.Temp))
        {
          if(nearSparkles.Length > 0)
          {
            continue;
          }
          
          result.Add(spawnPoint);
        }
      }

      return result;
    }

    protected override void OnUpdate()
    {
      // Runs over every zone entity with terrain, not just the current zone. A zone whose model
      // has no objects spawner gets no request.
      Entities
        .WithoutBurst()
        .WithStructuralChanges()
        .WithAll<TerrainComponent>()
        .ForEach((Entity entity, in ZoneComponent zoneComponent) =>
        {
          var model = ObjectDatabase.Instance.GetObject<Zone>(zoneComponent.Zone);
          if (!model.TryGetComponent<ObjectsSpawnerComponent>(out var spawnerComponent))
          {
            return;
          }

          var availableSpawnPoints = GetAvailableSpawnPoints(spawnerComponent.ObjectsSpawnerConfig, zoneComponent.Zone);
          
          EntityManager.AddSharedComponentData(entity, new RequestSpawnSparklesComponent
          {
            SpawnPoints = availableSpawnPoints
          });
        })
        .Run();
    }
  }
}
