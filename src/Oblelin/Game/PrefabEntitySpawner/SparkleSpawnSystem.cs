/*
 * Finishes setting up sparkle entities that still carry InitSparkleComponent. A sparkle whose
 * position maps to a grid cell with a foundation is destroyed. Every other sparkle gets spawn,
 * transform and world-matrix components at its stored position, loses the init tag, and is
 * recorded in SparklesSystem for its zone. All structural changes go through a temporary command
 * buffer played back after the loop.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.Transform;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Collections;
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.PrefabEntitySpawner
{
  /// <summary>
  /// Ordered after FoundationChangeRequestSystem, so the foundation check reads terrain data after
  /// that system's update in the same frame.
  /// </summary>
  [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
  [UpdateAfter(typeof(FoundationChangeRequestSystem))]
  public class SparkleSpawnSystem : MainThreadSystemBase
  {
    private CurrentZoneSystemGroup m_zoneProvider;
    private SparklesSystem m_sparklesSystem;

    protected override void OnCreate()
    {
      base.OnCreate();
      m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
      m_sparklesSystem = World.GetOrCreateSystem<SparklesSystem>();
    }

    protected override void OnUpdate()
    {
      var zoneEntity = m_zoneProvider.CurrentZoneEntity;
      var mapSettings = EntityManager.GetComponentData<MapSettingsComponent>(zoneEntity);
      var mapTerrainData = EntityManager.GetBuffer<MapTerrainData>(zoneEntity);
      var ecb = new EntityCommandBuffer(Allocator.Temp);

      Entities
        .WithReadOnly(mapSettings)
        .WithReadOnly(mapTerrainData)
        .WithoutBurst()
        .WithStructuralChanges()
        .WithAll<SparkleComponent, InitSparkleComponent>()
        .ForEach((Entity entity, in InitSparkleComponent initComponent, in ZoneComponent zoneComponent) =>
        {
          // Sparkle landing on a built cell is destroyed instead of being initialized.
          var sparkleGridPoint = BasePlanningUtils.WorldToGrid(initComponent.Position);
          // The grid point is flattened with the map size into an index into the current zone's
          // per-cell terrain buffer.
          var foundationType = mapTerrainData[sparkleGridPoint.GridToIndex(mapSettings.MapSize)].FoundationType;
          
          if(foundationType != FoundationType.None)
          {
            ecb.DestroyEntity(entity);
            return;
          }
          
          // Component additions are deferred through the buffer and played back after the loop,
          // as is the destruction above.
          ecb.AddComponent<SpawnComponent>(entity);
          ecb.AddComponent<StaticTransformComponent>(entity);
          ecb.AddComponent(entity, new Translation { Value = initComponent.Position });
          ecb.AddComponent<LocalToWorld>(entity);
          // Removing the init tag takes the entity out of this query once playback runs, so it is
          // not initialized again on later updates.
          ecb.RemoveComponent<InitSparkleComponent>(entity);
          
          m_sparklesSystem.AddSparkle(zoneComponent.Zone, entity, initComponent.Position);
        })
        .Run();

      ecb.Playback(EntityManager);
      ecb.Dispose();
    }
  }
}
