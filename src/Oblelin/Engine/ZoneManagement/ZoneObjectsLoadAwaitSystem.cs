/*
 * Makes zone loading wait for the zone's objects. When a zone has both an objects component and a
 * grid component, OnLoad gives the load parameters a task that completes once no entity of that
 * zone is still spawning without a Unity instance. OnLoad itself returns at once.
 */
using System.Threading.Tasks;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Engine.ZoneManagement
{
    public class ZoneObjectsLoadAwaitSystem : ZoneSystem
    {
        public override Task OnLoad(Zone zone, ZoneLoadingParameters parameters)
        {
            if (!zone.TryGetComponent(out ZoneObjectsComponent objectsComponent))
            {
                return Task.CompletedTask;
            }
            
            if (!zone.TryGetComponent(out ZoneGridComponent gridComponent))
            {
                return Task.CompletedTask;
            }

            parameters.AddAwait(AwaitForObjectsSpawn(zone));
            
            return Task.CompletedTask;
        }

        private async Task AwaitForObjectsSpawn(Zone zone)
        {
            var manager = World.DefaultGameObjectInjectionWorld.EntityManager;
            // Counts entities that have SpawningComponent and no UnityInstanceComponent, limited
            // to this zone's id by the shared-component filter; with 10 spawning and 3 instanced,
            // 7 are counted.
            var entityQuery = manager.CreateEntityQuery(ComponentType.ReadOnly<SpawningComponent>(), ComponentType.Exclude<UnityInstanceComponent>(), ComponentType.ReadOnly<Engine.GeneralECS.ZoneManagement.ZoneComponent>());
            entityQuery.SetSharedComponentFilter(new Engine.GeneralECS.ZoneManagement.ZoneComponent {Zone = zone.Id});

            await TaskUtils.WaitUntil(() => entityQuery.CalculateEntityCount() == 0);
            
            entityQuery.Dispose();
        }

        public override Task OnUnload(Zone zone, ZoneLoadingParameters parameters)
        {
            return Task.CompletedTask;
        }
    }
}
