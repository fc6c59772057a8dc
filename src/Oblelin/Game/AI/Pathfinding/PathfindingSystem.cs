/*
 * Main-thread ECS system that answers path requests for the current zone. Each update it raises a
 * static Version while UpdateFoundationDataComponent entities exist. For each request entity whose
 * PathPositionData changed, it then schedules a grid-filling job followed by PathFindingJob and
 * completes all of them. A second pass removes each request and hands the filled buffer and the
 * current Version to the request's receiver. BuildingChanged also raises Version, so each
 * delivered path carries the counter as it stood at delivery.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;

namespace Oblelin.Game.AI.Pathfinding
{
    /// <summary>
    /// A managed class component, which is why the ForEach passes that read it run WithoutBurst on
    /// the main thread.
    /// </summary>
    public class PathfindingRequestComponent : IComponentData
    {
        public int2 Start { get; set; }
        public int2 End { get; set; }
        public IPathReceiver PathReceiver { get; set; }

    }

    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public partial class PathfindingSystem : MainThreadSystemBase
    {
        private const int GRID_FILL_BATCH_COUNT = 64;
        private CurrentZoneSystemGroup m_zoneProvider;

        /// <summary>
        /// Static, so it is shared across worlds and only ever increases.
        /// </summary>
        public static int Version { get; private set; }

        public static void BuildingChanged()
        {
            Version++;
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>(); 
        }

        protected override void OnUpdate()
        {
            EntityQuery updateFoundationGroup = GetEntityQuery(typeof(UpdateFoundationDataComponent));
            if (updateFoundationGroup.CalculateChunkCount() > 0)
            {
                Entities
                    .WithAll<UpdateFoundationDataComponent>()
                    .ForEach((Entity entity) =>
                    {
                        // Runs once per matching entity, so three such entities raise Version by 3
                        // in one update.
                        Version++;
                    })
                    .WithoutBurst()
                    .Run();
            }

            // Processing all pending paths
            MapSettingsComponent mapSettings = m_zoneProvider.GetZoneComponent<MapSettingsComponent>();
            // Zone data is read once here and captured by the jobs of every request in this
            // update.
            DynamicBuffer<MapTerrainData> mapTerrainData = m_zoneProvider.GetZoneBuffer<MapTerrainData>();
            ComponentDataFromEntity<BuildingComponent> buildingData = GetComponentDataFromEntity<BuildingComponent>();
            DynamicBuffer<MapEntityData> mapEntityData = m_zoneProvider.GetZoneBuffer<MapEntityData>();
            // Collects every scheduled handle so all searches can be completed together before
            // results are read.
            NativeList<JobHandle> handles = new NativeList<JobHandle>(Allocator.TempJob);
            // The change filter is per chunk, so a request runs when any PathPositionData in its
            // chunk was written since this system last ran.
            Entities
                .WithChangeFilter<PathPositionData>()
                .WithAll<PathfindingRequestComponent>()
                .ForEach((Entity entity, ref DynamicBuffer<PathPositionData> pathPosition, in PathfindingRequestComponent req) =>
                {
                    // Example: a 100 x 80 map gives 8000 nodes, which the grid job fills in
                    // batches of 64.
                    int totalSize = mapSettings.MapSize.x * mapSettings.MapSize.y;
                    CreateGridJob createGridJob = new CreateGridJob
                    {
                        endPosition = req.End,
                        gridSize = mapSettings.MapSize,
                        mapSettings = mapSettings,
                        terrainData = mapTerrainData,
                        pathNodeArray = new NativeArray<PathNode>(totalSize, Allocator.TempJob, NativeArrayOptions.UninitializedMemory),
                        buildingData = buildingData,
                        entityData = mapEntityData
                    };
                    JobHandle gridJob = createGridJob.Schedule(totalSize, GRID_FILL_BATCH_COUNT);

                    PathFindingJob pathFindingJob = new PathFindingJob
                    {
                        startPosition = req.Start,
                        endPosition = req.End,
                        entity = entity,
                        gridSize = mapSettings.MapSize,
                        pathBuffer = GetBufferFromEntity<PathPositionData>(),
                        pathNodeArray = createGridJob.pathNodeArray
                    };
                    // Chaining on gridJob makes each search wait for its own grid; separate
                    // requests are not chained to each other.
                    handles.Add(pathFindingJob.Schedule(gridJob));
                })
                .WithoutBurst()
                .Run();

            // Every search must finish here, because the next pass reads the buffers the searches
            // wrote.
            JobHandle.CompleteAll(handles.AsArray());
            handles.Dispose();

            // Process data
            EntityCommandBuffer ecb = new EntityCommandBuffer(Allocator.TempJob);
            Entities
                .WithChangeFilter<PathPositionData>()
                .WithAll<PathfindingRequestComponent>()
                .ForEach((Entity entity, in DynamicBuffer<PathPositionData> pathPosition, in PathfindingRequestComponent req) =>
                {
                    // Once the request is removed, the entity is not searched again until a new
                    // request is added. If the receiver is null, the path stays in the buffer
                    // unreported.
                    ecb.RemoveComponent<PathfindingRequestComponent>(entity);
                    req.PathReceiver?.OnPathComplete(pathPosition, Version);
                })
                .WithoutBurst()
                .Run();

            ecb.Playback(EntityManager);
            ecb.Dispose();
        }
    }
}
