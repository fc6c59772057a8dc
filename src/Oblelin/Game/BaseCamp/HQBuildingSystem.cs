/*
 * Two systems in HQConnectionSystemGroup keep the group's HQ state current. HQBuildingRemoveSystem
 * runs first and reacts to an entity that still has HQBuildingComponent but no longer has
 * BuildingComponent. It strips that tag and tells the group to disconnect every connected building
 * that requires an HQ connection. HQBuildingSystem then runs when an HQ's OccupiedTilesComponent
 * changes. It stores the foundation index of the HQ's lowest tile corner in HQBuildingGridIndex on
 * the shared group.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using UnityEngine;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;

namespace Oblelin.Game.BaseCamp
{
    [UpdateInGroup(typeof(HQConnectionSystemGroup))]
    public class HQBuildingRemoveSystem : MainThreadSystemBase
    {
        private HQConnectionSystemGroup m_group;

        protected override void OnCreate()
        {
            base.OnCreate();

            var query = GetEntityQuery(new EntityQueryDesc()
            {
                All = new ComponentType[] { ComponentType.ReadOnly<HQBuildingComponent>() },
                None = new ComponentType[] { ComponentType.ReadOnly<BuildingComponent>() }
            });

            // The system runs only while such a stale HQ tag exists.
            RequireForUpdate(query);

            m_group = World.GetOrCreateSystem<HQConnectionSystemGroup>();
        }

        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            Entities
            .WithAll<HQBuildingComponent>()
            .WithNone<BuildingComponent>()
            .WithoutBurst()
            .ForEach((Entity entity) =>
            {
                ecb.RemoveComponent<HQBuildingComponent>(entity);
            })
            .Run();

            // This loop does not depend on the first one. On any run, every entity with both
            // components is disconnected, whichever HQ it belonged to.
            Entities
            .WithAll<RequireConnectionToHQComponent, ConnectedBuildingComponent>()
            .WithoutBurst()
            .ForEach((Entity entity) =>
            {
                m_group.SetDisconnected(ecb, entity);
            })
            .Run();
        }
    }

    [UpdateInGroup(typeof(HQConnectionSystemGroup))]
    [UpdateAfter(typeof(HQBuildingRemoveSystem))]
    public class HQBuildingSystem : MainThreadSystemBase
    {
        private HQConnectionSystemGroup m_group;

        protected override void OnCreate()
        {
            base.OnCreate();

            var query = GetEntityQuery(new EntityQueryDesc()
            {
                All = new ComponentType[] { ComponentType.ReadOnly<HQBuildingComponent>(), ComponentType.ReadOnly<OccupiedTilesComponent>() }
            });
            // The system runs only when a chunk's OccupiedTilesComponent was written since its
            // last update. Because the filter is per chunk, unchanged entities sharing that chunk
            // are processed too.
            query.AddChangedVersionFilter(ComponentType.ReadOnly<OccupiedTilesComponent>());
            RequireForUpdate(query);

            m_group = World.GetOrCreateSystem<HQConnectionSystemGroup>();
        }

        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            Entities
            .WithChangeFilter<OccupiedTilesComponent>()
            .WithoutBurst()
            .ForEach((Entity entity, in OccupiedTilesComponent occupiedTiles, in HQBuildingComponent hqBuildingComponent) =>
            {
                var mapSettings = m_group.MapSettings;

                // The lower-left tile corner (xMin, yMin) is converted to a foundation instance
                // index from the map and grid sizes.
                int buildingGridIndex = GridUtils.GridToFoundationInstanceIndex(new int2(occupiedTiles.OccupiedTiles.xMin, occupiedTiles.OccupiedTiles.yMin), mapSettings.MapSize, mapSettings.GridSize);
                // If several HQ entities match, the last one processed wins.
                m_group.HQBuildingGridIndex = buildingGridIndex;
                    
            })
            .Run();
        }

    }
}
