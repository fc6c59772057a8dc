/*
 * Recomputes the entry tiles of each entity that has a position, rotation and object size, and
 * stores them in CalculatedEntryTilesComponent. It runs after RotatePreviewSystem so that it reads
 * the new rotation. The work is scheduled in parallel across entities, using the current zone's
 * grid size.
 */
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Unity.Entities;
using Unity.Transforms;
using Unity.Mathematics;

namespace Oblelin.Game.General.Building
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(RotatePreviewSystem))]
    public partial class CalculateEntryTilesSystem : SystemBase
    {
        CurrentZoneSystemGroup m_zoneProvider;

        protected override void OnCreate()
        {
            base.OnCreate();
            // Keeps the zone group so that OnUpdate can read the current grid size.
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }

        protected override void OnUpdate()
        {
            // Read once on the main thread and captured by value, because the parallel lambda
            // cannot read the system.
            int2 gridSize = m_zoneProvider.CurrentZoneGridSize;

            Entities
                .WithAll<Translation, Rotation, ObjectSizeComponent>()
                .ForEach((ref CalculatedEntryTilesComponent calculatedEntryTilesComponent, in Translation translation, in Rotation rotation, in ObjectSizeComponent objectSizeComponent) =>
                {
                    // Entities still at the origin are skipped and keep their last computed value.
                    if (translation.Value.Equals(float3.zero))
                    {
                        return;
                    }

                    calculatedEntryTilesComponent.Value =
                        GridUtils.CalculateEntryTiles(
                            objectSizeComponent.Value,
                            translation.Value,
                            rotation.Value,
                            gridSize
                            );
                })
                .ScheduleParallel();
        }
    }
}
