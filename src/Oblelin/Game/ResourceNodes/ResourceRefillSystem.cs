/*
 * On a next day, rebuilds the spawn points where resources may reappear in each zone whose
 * TerrainComponent changed. It updates only while a NextDayComponent singleton exists and runs
 * after ResourceRespawnSystem. For each such zone it looks up the zone definition in the object
 * database and continues only if the definition has a ResourceSpawnerComponent. It then keeps the
 * configured points that allow next-day respawn and have no existing resource nearby, and attaches
 * them as a RequestSpawnResourcesComponent shared component.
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

namespace Oblelin.Game.ResourceNodes
{
    [UpdateAfter(typeof(ResourceRespawnSystem))]
    public class ResourceRefillSystem : MainThreadSystemBase
    {
        private ResourceSystem m_resourceSystem;

        /// <summary>
        /// Search radius around each spawn point; any resource found within it marks the point as
        /// occupied.
        /// </summary>
        private const float TEST_RADIUS = 3f;

        protected override void OnCreate()
        {
            base.OnCreate();
            m_resourceSystem = World.GetOrCreateSystem<ResourceSystem>();
            RequireSingletonForUpdate<NextDayComponent>();
        }

        protected override void OnUpdate()
        {
            Entities
                .WithAll<TerrainComponent>()
                .WithChangeFilter<TerrainComponent>()
                .ForEach((Entity entity, in ZoneComponent zoneComponent) =>
                {
                    var zoneDefinition = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<Zone>(zoneComponent.Zone);
                    ResourceSpawnerComponent resourceSpawnerComponent;
                    if (!zoneDefinition.TryGetComponent(out resourceSpawnerComponent))
                        return;
                    
                    var availablePoints = GetAvailableSpawnPoints(resourceSpawnerComponent.ZoneResources, zoneComponent.Zone);
                    var em = EntityManager;
                    em.AddSharedComponentData(entity
                        , new RequestSpawnResourcesComponent
                        { ResourceSpawnPoints = availablePoints });
                }).WithStructuralChanges().Run();
        }

        private List<ResourceSpawnPoint> GetAvailableSpawnPoints(ZoneResourcesConfig zoneResourcesConfig, ConfigId zoneId)
        {
            var availablePoints = new List<ResourceSpawnPoint>();
            var quad = m_resourceSystem.GetResources(zoneId);

            foreach (var point in zoneResourcesConfig.SpawnPoints)
            {
                var config = point.Config;
                if (config == null || !config.TryRespawnOnNextDay)
                    continue;

                // The temp query result is disposed by the using declaration at the end of each
                // iteration.
                using var entities = quad.QueryPoints(point.Position, TEST_RADIUS, Allocator.Temp);
                if (entities.Length > 0)
                    continue;

                availablePoints.Add(point);
            }
            return availablePoints;
        }
    }
}
