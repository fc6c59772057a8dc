/*
 * Keeps each object's world-space size in sync with its rotation. The base size from
 * ObjectSizeComponent is recomputed from the LocalToWorld rotation into WorldObjectSizeComponent
 * on the main thread.
 */
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;

namespace Oblelin.Game.General.Building
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class WorldObjectSizeSystem : SystemBase
    {
        protected override void OnUpdate()
        {
            Entities
                .WithChangeFilter<LocalToWorld>()
                .ForEach((ref WorldObjectSizeComponent worldObjectSizeComponent, in ObjectSizeComponent objectSizeComponent, in LocalToWorld localToWorld) =>
                {
                    worldObjectSizeComponent.Value = BasePlanningUtils.GetSizeAfterRotation(objectSizeComponent.Value, localToWorld.Rotation);
                }).Run();
        }
    }
}
