/*
 * Clears the blocked marker from resource nodes inside the area of each foundation change request
 * whose type is None, so that ResourceRespawnSystem, which skips blocked nodes, counts them down
 * again. It runs after FoundationChangeRequestSystem in the current zone group. For every cell of
 * the request's Rect it converts the grid position to a flat index into the current zone's
 * MapEntityData buffer. Removals go through the end-of-simulation command buffer, so they take
 * effect after this loop rather than during it.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.ResourceNodes
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(FoundationChangeRequestSystem))]
    public class ResourceNodeReactivatingSystem : MainThreadSystemBase
    {
        private CurrentZoneSystemGroup m_zoneProvider;

        protected override void OnCreate()
        {
            base.OnCreate();
            // The zone group supplies the MapSettings and CurrentZoneEntity that each request
            // reads.
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }

        protected override void OnUpdate()
        {
            var mapEntityDatas = GetBufferFromEntity<MapEntityData>(isReadOnly: true);
            var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();
            Entities
                .WithStructuralChanges()
                .WithoutBurst()
                .WithNativeDisableContainerSafetyRestriction(mapEntityDatas)
                .WithReadOnly(mapEntityDatas)
                .ForEach((Entity entity, in FoundationChangeRequestComponent changeRequestComponent) =>
                    {
                        // Requests that place a foundation are skipped, so only clearing requests
                        // reactivate nodes.
                        if (changeRequestComponent.FoundationType != FoundationType.None)
                        {
                            return;
                        }

                        var mapSettings = m_zoneProvider.MapSettings;
                        var entities = mapEntityDatas[m_zoneProvider.CurrentZoneEntity];
                        for (var i = 0; i < changeRequestComponent.Rect.width; i++)
                        {
                            for (var j = 0; j < changeRequestComponent.Rect.height; j++)
                            {
                                // Example: a Rect at x=2, y=3 with width 2 and height 1 visits
                                // cells (2,3) and (3,3), each mapped through MapSize to a buffer
                                // index.
                                var index = GridUtils.GridToIndex(
                                    new int2(changeRequestComponent.Rect.x + i, changeRequestComponent.Rect.y + j),
                                    mapSettings
                                    .MapSize);
                                var e = entities[index].Value;
                                // Cells without an entity hold Entity.Null and are passed over.
                                if (e == Entity.Null)
                                    continue;

                                // Only resource nodes that are currently blocked are touched, and
                                // cells holding other entities are left alone.
                                if (EntityManager.HasComponent<ResourceNodeComponent>(e)
                                    && EntityManager.HasComponent<ResourceNodeBlockedComponent>(e))
                                {
                                    ecb.RemoveComponent<ResourceNodeBlockedComponent>(e);
                                }
                            }
                        }
                    }
                )
                .Run();
        }
    }
}
