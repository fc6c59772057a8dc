/*
 * Reassigns connection tags to every building when a rebuild is requested. The first pass computes
 * the grid cell of each zone entity that requires an HQ connection and tags it connected or
 * disconnected according to the group's graph. The second pass tags every building without that
 * requirement as connected. Both passes queue their changes on the same end-of-simulation command
 * buffer.
 */
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.Building;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    [UpdateInGroup(typeof(HQConnectionSystemGroup))]
    public class HQConnectionRecalculateSystem : MainThreadSystemBase
    {
        private HQConnectionSystemGroup m_group;

        private static Vector2Int[] m_adjacentPositions { get; } = new[] { Vector2Int.up, Vector2Int.right };

        protected override void OnCreate()
        {
            base.OnCreate();
            m_group = World.GetExistingSystem<HQConnectionSystemGroup>();
            // Without this singleton OnUpdate is skipped, so a rebuild only happens on frames
            // where a request entity exists.
            RequireSingletonForUpdate<RequestHQConnectionRebuildComponent>();
        }

        protected override void OnUpdate()
        {
            var mapSettings = m_group.MapSettings;
            var hqBuildingGridIndex = m_group.HQBuildingGridIndex;
            var graph = m_group.HQConnection.Graph;
            var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();

            Entities
                .WithAll<RequireConnectionToHQComponent, ZoneComponent>()
                .ForEach((Entity entity, in OccupiedTilesComponent occupiedTilesComponent) =>
                {
                    var buildingGridIndex =
                        BasePlanning.Terrain.GridUtils.GridToFoundationInstanceIndex(
                            new int2(occupiedTilesComponent.OccupiedTiles.xMin,
                                occupiedTilesComponent.OccupiedTiles.yMin),
                            mapSettings.MapSize, mapSettings.GridSize);
                    // If the index is -1 or there is no graph path to the HQ cell, the entity is
                    // disconnected.
                    if (hqBuildingGridIndex != -1 && graph.IsConnected(buildingGridIndex, hqBuildingGridIndex))
                    {
                        m_group.SetConnected(ecb, entity);
                    }
                    else
                    {
                        m_group.SetDisconnected(ecb, entity);
                    }
                })
                .WithoutBurst()
                .Run();

            // Buildings that need no HQ link count as connected unconditionally.
            Entities
                .WithNone<RequireConnectionToHQComponent>()
                .WithAll<BuildingComponent, ZoneComponent>()
                .ForEach((Entity entity) => { m_group.SetConnected(ecb, entity); })
                .WithoutBurst()
                .Run();

            m_endSimulationEcbSystem.AddJobHandleForProducer(Dependency);
        }
    }
}
