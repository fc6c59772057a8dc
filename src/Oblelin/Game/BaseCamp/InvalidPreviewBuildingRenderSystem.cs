/*
 * Keeps each building preview's visual invalid state in step with CantBuildComponent. The marker
 * InvalidPlacementPreviewRenderComponent records that SetInvalid(true) was applied, so one pass
 * handles newly blocked previews and a second pass handles previews that became buildable again.
 * Each state change touches the GameObject once, not every frame.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Building;
using Oblelin.Game.General.Building;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    /// <summary>
    /// Placed after BuildAvailabilitySystem in the same group so it sees that system's changes from
    /// the same frame.
    /// </summary>
    [UpdateAfter(typeof(BuildAvailabilitySystem))]
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class InvalidPreviewBuildingRenderSystem : MainThreadSystemBase
    {
        protected override void OnUpdate()
        {
            // Structural changes are queued because components cannot be added or removed while
            // ForEach iterates; playback happens after both passes.
            var ecb = new EntityCommandBuffer(Allocator.Temp);

            Entities
                .WithAll<BuildingPreviewComponent, CantBuildComponent>()
                .WithNone<InvalidPlacementPreviewRenderComponent>()
                .ForEach((Entity entity, in UnityInstanceComponent unityInstance) =>
                {
                    // Runs without Burst on the main thread because it calls into managed
                    // GameObjects.
                    var buildingPreview = unityInstance.Instance.GetComponentInChildren<BuildingPreview>();
                    if (buildingPreview != null)
                    {
                        buildingPreview.SetInvalid(true);
                    }

                    // The marker is added even when no BuildingPreview is found, so such an entity
                    // is not searched again every frame.
                    ecb.AddComponent<InvalidPlacementPreviewRenderComponent>(entity);
                })
                .WithoutBurst()
                .Run();

            Entities
                .WithAll<BuildingPreviewComponent, InvalidPlacementPreviewRenderComponent>()
                .WithNone<CantBuildComponent>()
                .ForEach((Entity entity, in UnityInstanceComponent unityInstance) =>
                {
                    var buildingPreview = unityInstance.Instance.GetComponentInChildren<BuildingPreview>();
                    if (buildingPreview != null)
                    {
                        buildingPreview.SetInvalid(false);
                    }

                    ecb.RemoveComponent<InvalidPlacementPreviewRenderComponent>(entity);
                })
                .WithoutBurst()
                .Run();

            ecb.Playback(EntityManager);
            ecb.Dispose();
        }
    }
}
