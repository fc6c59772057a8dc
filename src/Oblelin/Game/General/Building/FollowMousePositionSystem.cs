/*
 * Each frame, this system moves every building preview to the grid-snapped mouse position in the
 * current zone. It sets foundation height when a foundation is required, adds the mouse elevation,
 * and clamps the result so the footprint stays inside the map. It runs after
 * WorldObjectSizeSystem, so it uses this frame's sizes.
 */
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;

namespace Oblelin.Game.General.Building
{
    /// <summary>
    /// A class that implements the <c>FollowMousePositionSystem</c>.
    /// </summary>
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(WorldObjectSizeSystem))]
    public class FollowMousePositionSystem : SystemBase
    {
        /// <summary>
        /// This cached group supplies the current zone entity, whose MapSettingsComponent is read
        /// on each update.
        /// </summary>
        private CurrentZoneSystemGroup m_zoneProvider;

        protected override void OnCreate()
        {
            base.OnCreate();
            // GetOrCreateSystem returns the existing group or creates it.
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }

        /// <summary>
        /// Called when this entity is updated.
        /// </summary>
        protected override void OnUpdate()
        {
            // The settings are read once per update, outside the loop, and the lambda captures
            // them.
            var mapSettings = GetComponent<MapSettingsComponent>(m_zoneProvider.CurrentZoneEntity);
            Entities.WithAll<BuildingPreviewComponent>().WithoutBurst().
                ForEach((ref Translation translation, in MouseGridPositionComponent mouseGridPositionComponent, in RequireFoundationComponent requireFoundationComponent, in WorldObjectSizeComponent objectSizeComponent) =>
                {
                    var objectSize = objectSizeComponent.Value;
                    if (requireFoundationComponent.Value)
                    {
                        // When a foundation is needed, the snap uses the map's grid size, and the
                        // snapped y is then replaced by the foundation height.
                        translation.Value = BasePlanningUtils.GetObjectSnappedPosition(mouseGridPositionComponent.WorldPosition, objectSize, mapSettings.GridSize);
                        translation.Value.y = mapSettings.FoundationHeight;
                    }
                    else
                    {
                        // Without a foundation, the snap uses the overload that takes no grid
                        // size.
                        translation.Value = BasePlanningUtils.GetObjectSnappedPosition(mouseGridPositionComponent.WorldPosition, objectSize);
                    }
                    // Elevation is added after both branches, so it stacks on top of the
                    // foundation height.
                    translation.Value.y += mouseGridPositionComponent.Elevation;

                    // objectSize.x bounds world x and objectSize.y bounds world z. For example,
                    // size (4,2) on a 100x100 map clamps x to [2,98] and z to [1,99].
                    var halfSize = objectSize / 2;
                    translation.Value.x = math.clamp(translation.Value.x, halfSize.x, mapSettings.MapSize.x - halfSize.x);
                    translation.Value.z = math.clamp(translation.Value.z, halfSize.y, mapSettings.MapSize.y - halfSize.y);
                }).Run();
        }
    }
}
