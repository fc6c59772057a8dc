/*
 * Applies queued foundation change requests to the current zone's terrain buffer. Each request's
 * rect is walked in grid-cell steps, and cells that FoundationBuildHelper.CanBuild rejects are
 * skipped. Inside accepted cells, every buildable tile takes the requested FoundationType.
 * Afterwards the zone entity is flagged with UpdateFoundationDataComponent and the request entity
 * is destroyed, both deferred through a command buffer.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class FoundationChangeRequestSystem : MainThreadSystemBase
    {
        private CurrentZoneSystemGroup m_group;
        /// <summary>
        /// Matches buildings with occupied tiles that are either instantiated or still construction
        /// sites; their tiles stop a foundation from being cleared underneath them.
        /// </summary>
        private EntityQuery m_buildingQuery;

        protected override void OnCreate()
        {
            base.OnCreate();
            // The system runs only while at least one request entity exists.
            RequireForUpdate(EntityManager.CreateEntityQuery(ComponentType.ReadOnly<FoundationChangeRequestComponent>()));
            m_group = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
            m_buildingQuery = GetEntityQuery(new EntityQueryDesc()
            {
                All = new[]
                {
                    ComponentType.ReadOnly<BuildingComponent>(),
                    ComponentType.ReadOnly<OccupiedTilesComponent>()
                },
                Any = new[]
                {
                    ComponentType.ReadOnly<UnityInstanceComponent>(),
                    ComponentType.ReadOnly<ConstructionSiteComponent>()
                }
            });
        }

        protected override void OnUpdate()
        {
            var mapTerrainDatas = GetBufferFromEntity<MapTerrainData>();
            // Structural changes are recorded here and played back after the ForEach, because they
            // cannot be made while it iterates.
            var ecb = new EntityCommandBuffer(Allocator.Temp);

            Entities.ForEach((Entity entity, in FoundationChangeRequestComponent buildRequest) =>
            {
                var mapSettings = m_group.MapSettings;
                var terrainDatas = mapTerrainDatas[m_group.CurrentZoneEntity];
                // Snapshot of every matching building's occupied tiles, taken per request and
                // disposed at the end of that request.
                var occupiedTiles = m_buildingQuery.ToComponentDataArray<OccupiedTilesComponent>(Allocator.TempJob);

                for (var x = 0; x < buildRequest.Rect.width; x += mapSettings.GridSize.x)
                {
                    for (var y = 0; y < buildRequest.Rect.height; y += mapSettings.GridSize.y)
                    {
                        var gridPosition = new int2(buildRequest.Rect.x + x, buildRequest.Rect.y + y);
                        if (!FoundationBuildHelper.CanBuild(mapSettings, gridPosition, terrainDatas, buildRequest, true))
                            continue;

                        // A cell covers GridSize.x by GridSize.y tiles, each with its own terrain
                        // entry. For example, GridSize (2,2) at (4,6) touches tiles (4,6), (4,7),
                        // (5,6) and (5,7).
                        for (var i = 0; i < mapSettings.GridSize.x; i++)
                        {
                            for (var j = 0; j < mapSettings.GridSize.y; j++)
                            {
                                var tilePosition = new int2(buildRequest.Rect.x + x + i, buildRequest.Rect.y + y + j);
                                var index = GridUtils.GridToIndex(tilePosition, mapSettings.MapSize);
                                var mapTerrainData = terrainDatas[index];

                                // Clearing a foundation with None leaves alone any tile that has
                                // entry tiles or lies under a building; placing a foundation skips
                                // this check.
                                if (buildRequest.FoundationType == FoundationType.None)
                                {
                                    var occupied = mapTerrainData.EntryTileCount > 0;

                                    for (var k = 0; k < occupiedTiles.Length; k++)
                                    {
                                        if (occupiedTiles[k].OccupiedTiles.Contains(GridUtils.ToVector2Int(tilePosition)))
                                        {
                                            occupied = true;
                                            break;
                                        }
                                    }

                                    if (occupied)
                                        continue;
                                }

                                if (mapTerrainData.IsBuildable)
                                {
                                    mapTerrainData.FoundationType = buildRequest.FoundationType;
                                    // The struct is a copy, so it must be written back into the
                                    // buffer for the change to stick.
                                    terrainDatas[index] = mapTerrainData;
                                }
                            }
                        }
                    }
                }

                occupiedTiles.Dispose();
                // The Animate flag is passed through from the request.
                ecb.AddComponent(m_group.CurrentZoneEntity, new UpdateFoundationDataComponent()
                {
                    Animate = buildRequest.Animate
                });
                ecb.DestroyEntity(entity);
            }).WithoutBurst().Run();

            ecb.Playback(EntityManager);
            ecb.Dispose();
        }
    }
}
