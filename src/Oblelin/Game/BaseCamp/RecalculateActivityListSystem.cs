/*
 * Rebuilds the activity list of buildings that are flagged for recalculation or just spawned. Each
 * one's list is filled from every non-global activity aura whose circle overlaps the building's
 * occupied tiles. Aura entities are gathered once per update into a temporary array, which is
 * shared by all buildings and disposed at the end. Any attached debug view is refreshed. The
 * recalculation tag is removed through the end-of-simulation command buffer, so the request is
 * cleared only when that buffer plays back.
 */
namespace Oblelin.Game.BaseCamp
{
    using Oblelin.Game.Building;
    using Oblelin.Engine.GeneralECS.Common;
    using global::Engine.GeneralECS.Runtime.Common;
    using Unity.Collections;
    using Unity.Entities;
    using UnityEngine;

    public class RecalculateActivityListSystem : MainThreadSystemBase
    {
        protected override void OnUpdate()
        {
            // Removing the tag inside ForEach would be a structural change during iteration, so
            // the removal is recorded here and applied later.
            var ecb = m_endSimulationEcbSystem.CreateCommandBuffer();
            // Every entity carrying all three aura components counts as a candidate; the global
            // ones are filtered out per building below.
            var auras = GetEntityQuery(
                ComponentType.ReadOnly<AuraComponent>(),
                ComponentType.ReadOnly<ActivityAuraComponent>(),
                ComponentType.ReadOnly<Unity.Transforms.LocalToWorld>()).ToEntityArray(Allocator.TempJob);
            // Read-only lookup; the LocalToWorld lookup on the next line is requested without that
            // flag.
            var auraDatas = GetComponentDataFromEntity<AuraComponent>(true);
            var auraTransforms = GetComponentDataFromEntity<Unity.Transforms.LocalToWorld>();

            // WithAny lets a freshly spawned building be processed even without an explicit
            // recalculation request.
            Entities
                .WithAny<RecalculateActivityListComponent, SpawnedComponent>()
                .ForEach((
                    Entity entity,
                    UnityInstanceComponent prefabInstanceComponent,
                    ref DynamicBuffer<ActivityComponent> activityList,
                    in OccupiedTilesComponent occupiedTilesComponent) =>
                {
                    var occupiedTiles = occupiedTilesComponent.OccupiedTiles;

                    // The list is rebuilt from scratch, so stale providers from a previous
                    // position disappear.
                    activityList.Clear();

                    for (int i = 0; i < auras.Length; i++)
                    {
                        var auraEntity = auras[i];
                        var activityAura = auraDatas[auraEntity];

                        // Global auras never enter a per-building list;
                        // RecalculateGlobalActivitySystem collects them onto the global aura
                        // entity.
                        if (activityAura.IsGlobal) continue;

                        var radius = activityAura.Radius;
                        var radiusTransform = auraTransforms[auraEntity];
                        var radiusPosition = radiusTransform.Position;
                        // Height is zeroed so the aura position lines up with the tile-based
                        // footprint.
                        radiusPosition.y = 0;
                        // The overlap test takes the squared radius, e.g. radius 3 becomes 9.
                        var radiusSquare = radius * radius;

                        if (!Engine.GeneralECS.Geometry.CircleRectIntersect(radiusPosition, radiusSquare, occupiedTiles))
                        {
                            continue;
                        }

                        var activityType = EntityManager.GetComponentData<ActivityAuraComponent>(auraEntity).ActivityType;
                        activityList.Add(new ActivityComponent()
                        {
                            ActivityProvider = auraEntity,
                            ActivityType = activityType
                        });
                    }

                    // Touches managed Unity objects, which is why the loop runs WithoutBurst on
                    // the main thread.
                    var instance = UnityInstanceComponent.GetInstance(this, entity);
                    var activityListDebug = instance.GetComponent<ActivityListDebug>();

                    if (activityListDebug != null)
                    {
                        activityListDebug.Setup(activityList);
                    }

                    ecb.RemoveComponent<RecalculateActivityListComponent>(entity);
                })
                .WithoutBurst()
                .Run();

            auras.Dispose();
        }
    }
}
