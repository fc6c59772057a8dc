/*
 * Marks buildings referenced by foundation-change requests as connected to or disconnected from
 * the HQ. For each request entity, it reads the referenced building and skips it unless it has
 * RequireConnectionToHQComponent. Otherwise it asks the group's graph whether the building's grid
 * cell reaches the HQ cell. Map settings, the HQ index and the graph are read from
 * HQConnectionSystemGroup once per update. Every tag change goes through an end-of-simulation
 * command buffer, so nothing changes until that buffer plays back.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.Building;
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.BaseCamp
{
    [UpdateInGroup(typeof(HQConnectionSystemGroup))]
    [UpdateAfter(typeof(HQConnectionUpdaterSystem))]
    [UpdateAfter(typeof(HQBuildingRemoveSystem))]
    public class HQConnectionNewBuildingHandlerSystem : MainThreadSystemBase
    {
        private HQConnectionSystemGroup m_group;

        protected override void OnCreate()
        {
            base.OnCreate();
            m_group = World.GetOrCreateSystem<HQConnectionSystemGroup>();
        }

        protected override void OnUpdate()
        {
            var mapSettings = m_group.MapSettings;
            var hqBuildingGridIndex = m_group.HQBuildingGridIndex;
            var graph = m_group.HQConnection.Graph;
            var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();
            Entities
                .WithAll<FoundationChangeRequestComponent>()
                .ForEach((Entity entity, in FoundationChangeBuildingComponent buildingData) =>
                {
                    var buildingEntity = buildingData.Building;

                    var occupiedTiles = EntityManager.GetComponentData<OccupiedTilesComponent>(buildingEntity).OccupiedTiles;
                    // if the building doesn't require connection to HQ, skip
                    if (!EntityManager.HasComponent<RequireConnectionToHQComponent>(buildingEntity))
                    {
                        return;
                    }

                    // The cell comes only from the lower-left corner (xMin, yMin) of the occupied
                    // rectangle; other tiles of a larger footprint are not tested.
                    var buildingGridIndex =
                        BasePlanning.Terrain.GridUtils.GridToFoundationInstanceIndex(
                            new int2(occupiedTiles.xMin, occupiedTiles.yMin),
                            mapSettings.MapSize, mapSettings.GridSize);
                    // An HQ index of -1 means no HQ is recorded, so the building is marked
                    // disconnected without querying the graph.
                    if (hqBuildingGridIndex != -1 && graph.IsConnected(buildingGridIndex, hqBuildingGridIndex))
                    {
                        m_group.SetConnected(ecb, buildingEntity);
                    }
                    else
                    {
                        m_group.SetDisconnected(ecb, buildingEntity);
                    }

                    // Only requests whose building needs an HQ connection reach this point, and
                    // the component is removed when the buffer plays back.
                    ecb.RemoveComponent<FoundationChangeBuildingComponent>(entity);
                })
                .WithoutBurst()
                .Run();
            m_endSimulationEcbSystem.AddJobHandleForProducer(Dependency);
        }
    }
}
