/*
 * Picks up zone entities whose TerrainComponent just changed and that have no
 * ResourcesSpawnedComponent yet, and looks up each zone's database asset. If that asset has a
 * ResourceSpawnerComponent, the system attaches a shared RequestSpawnResourcesComponent that holds
 * the spawner's spawn points. The loop runs on the main thread with structural changes allowed,
 * because adding a shared component moves the entity to another chunk.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;

namespace Oblelin.Game.ResourceNodes
{
    /// <summary>
    /// Finds zones with spawning components that just got spawned and marks them to have their resources spawned
    /// </summary>
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class ResourceMarkZoneToSpawnSystem : SystemBase
    {
        protected override void OnUpdate()
        {
            Entities
                .WithAll<TerrainComponent>()
                .WithNone<ResourcesSpawnedComponent>()
                .WithChangeFilter<TerrainComponent>()
                .WithStructuralChanges()
                .ForEach((Entity entity, in ZoneComponent zoneComponent) =>
                {
                    MarkZoneResourceSpawnComponent(entity, in zoneComponent);
                })
                .Run();
        }

        private void MarkZoneResourceSpawnComponent(Entity entity, in ZoneComponent zoneComponent)
        {
            Zone zone = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<Zone>(zoneComponent.Zone);
            ResourceSpawnerComponent resourceSpawnerComponent;
            // Zones whose asset has no resource spawner get no request at all.
            if (zone.TryGetComponent<ResourceSpawnerComponent>(out resourceSpawnerComponent))
            {
                RequestSpawnResourcesComponent component = new RequestSpawnResourcesComponent
                {
                    ResourceSpawnPoints = ((resourceSpawnerComponent.ZoneResources == null) ? new List<ResourceSpawnPoint>() : resourceSpawnerComponent.ZoneResources.SpawnPoints)
                };
                EntityManager entityManager = base.EntityManager;
                entityManager.AddSharedComponentData<RequestSpawnResourcesComponent>(entity, component);
            }
        }
    }
}
