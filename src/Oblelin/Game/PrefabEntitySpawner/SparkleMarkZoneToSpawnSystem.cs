/*
 * Registers a sparkle pool for zones whose terrain changed and that have no
 * SparklesSpawnedComponent yet. A zone without an objects spawner on its model, or already known
 * to SparklesSystem, is skipped. Otherwise a tree is registered with the zone's map size.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.PrefabEntitySpawner
{
  [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
  public class SparkleMarkZoneToSpawnSystem : MainThreadSystemBase
  {
    private SparklesSystem m_sparklesSystem;
    
    protected override void OnCreate()
    {
      base.OnCreate();

      m_sparklesSystem = World.GetOrCreateSystem<SparklesSystem>();
    }

    protected override void OnUpdate()
    {
      // The change filter limits the loop to chunks whose TerrainComponent was written since this
      // system last ran, so unchanged zones are not re-examined every update.
      Entities
        .WithoutBurst()
        .WithStructuralChanges()
        .WithNone<SparklesSpawnedComponent>()
        .WithChangeFilter<TerrainComponent>()
        .ForEach((Entity entity, in ZoneComponent zoneComponent, in MapSettingsComponent mapSettingsComponent) =>
        {
          var model = ObjectDatabase.Instance.GetObject<Zone>(zoneComponent.Zone);
          if (!model.TryGetComponent<ObjectsSpawnerComponent>(out var spawnerComponent))
          {
            return;
          }

          if (m_sparklesSystem.TryGetSparkles(zoneComponent.Zone, out var _))
          {
            return;
          }

          // Four slots per spawn point, with a floor of 100. For example, 10 points give 100 and
          // 40 points give 160.
          var sparklesPoolSize = math.max(spawnerComponent.ObjectsSpawnerConfig.SpawnPoints.Count*4, 100);
          m_sparklesSystem.RegisterTree(zoneComponent.Zone, sparklesPoolSize, mapSettingsComponent.MapSize);
        })
        .Run();
    }
  }
}
