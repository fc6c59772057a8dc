/*
 * Recomputes the occupied tiles of each entity with a position, rotation and object size, after
 * RotatePreviewSystem, and stores them in CalculatedOccupiedTilesComponent. The work is scheduled
 * in parallel. Unlike the entry tile calculation, it needs no grid size.
 */
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.General.Building
{
    [UpdateInGroup(typeof(Engine.GeneralECS.ZoneManagement.CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(RotatePreviewSystem))]
    public partial class CalculateOccupiedTilesSystem : SystemBase
    {
        protected override void OnUpdate()
        {
            Entities
                .WithAll<Translation, Rotation, ObjectSizeComponent>()
                .ForEach((ref CalculatedOccupiedTilesComponent calculatedOccupiedTilesComponent, in Translation translation, in Rotation rotation, in ObjectSizeComponent objectSizeComponent) =>
                {
                    // An entity at the origin is skipped, so its previously stored tiles stay
                    // unchanged.
                    if (translation.Value.Equals(Unity.Mathematics.float3.zero))
                    {
                        return;
                    }

                    calculatedOccupiedTilesComponent.Value =
                        GridUtils.CalculateOccupiedTiles(
                            objectSizeComponent.Value,
                            translation.Value,
                            rotation.Value
                        );
                })
                .ScheduleParallel();
        }
    }
}
