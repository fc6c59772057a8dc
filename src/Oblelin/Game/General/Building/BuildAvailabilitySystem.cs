/*
 * Keeps a CantBuildComponent tag in step with three blocking flags, running after the resource,
 * cost and tile check systems in the current zone's group. An entity with any of the flags gets
 * the tag, and one with none loses it.
 */
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Game.General.Building.Preview;
using Game.General.Scripts.Building.Preview;
using Unity.Collections;
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.General.Building
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(ResourcesCheckSystem))]
    [UpdateAfter(typeof(CostCheckSystem))]
    [UpdateAfter(typeof(CheckTilesSystem))]
    public partial class BuildAvailabilitySystem : SystemBase
    {
        protected override void OnUpdate()
        {
            // Both passes add or remove components, so they need WithStructuralChanges and run on
            // the main thread with Run instead of being scheduled.
            Entities.WithStructuralChanges()
                .WithNone<NotEnoughResourcesComponent, BuildingBlockedComponent, BlockedByResourcesComponent>()
                .WithAll<CantBuildComponent>().ForEach((Entity entity) => { EntityManager.RemoveComponent<CantBuildComponent>(entity); })
                .Run();

            Entities.WithStructuralChanges()
                .WithNone<CantBuildComponent>()
                .WithAny<NotEnoughResourcesComponent, BuildingBlockedComponent, BlockedByResourcesComponent>().ForEach((Entity entity) => { EntityManager.AddComponent<CantBuildComponent>(entity); })
                .Run();
        }
    }
}
