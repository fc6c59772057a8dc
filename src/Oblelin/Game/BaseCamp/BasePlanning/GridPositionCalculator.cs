/*
 * Intersects the mouse ray with the horizontal terrain plane at TerrainOffset.y and fills a
 * MouseGridPositionComponent from the hit point. It fills in the world point, the map cell under
 * it clamped to the map, that cell snapped down to a multiple of GridSize, and the centres of both
 * cells. A ray that meets the plane only behind its origin marks the mouse as off the grid and
 * leaves every other field as it was.
 */
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning
{
    public static class GridPositionCalculator
    {
        public static void CalculateGridPosition
        (
            Ray mouseRay, 
            ref MouseGridPositionComponent mouseGridPosition, 
            in MapSettingsComponent mapSettings
        )
        {
            // Ray parameter t at which origin.y + t * direction.y reaches the plane height; e.g.
            // origin y 10, direction y -0.5, plane y 0 gives t = 20, a hit 20 units along the ray.
            var elevation = (mapSettings.TerrainOffset.y - mouseRay.origin.y) / mouseRay.direction.y;
            if (elevation < 0)
            {
                mouseGridPosition.IsMouseOnGrid = false;
                return;
            }
            
            mouseGridPosition.IsMouseOnGrid = true;
            mouseGridPosition.WorldPosition = mouseRay.origin + mouseRay.direction * elevation;
            
            // Subtracts TerrainOffset from world space to get map space and floors that to cell indices.
            // The y component is ignored.
            var offsetMpPosition = math.floor(mouseGridPosition.WorldPosition - mapSettings.TerrainOffset);
            mouseGridPosition.GridPosition = new int2((int)offsetMpPosition.x, (int)offsetMpPosition.z);
            // Both clamp bounds are inclusive, so an index can be 0 or exactly MapSize.
            mouseGridPosition.GridPosition = math.clamp(mouseGridPosition.GridPosition, 0, mapSettings.MapSize);
            
            // Integer division truncates and the indices are already non-negative, so cells snap
            // down: cell (7,5) with GridSize (4,4) becomes (4,4).
            mouseGridPosition.FoundationSnappedGridPosition = 
                mouseGridPosition.GridPosition / mapSettings.GridSize * mapSettings.GridSize;

            // Must come after the clamp and the snap because both properties read the int2 fields;
            // the centres sit half a cell, or half a foundation, in from those corners.
            mouseGridPosition.GridCenterPosition = mouseGridPosition.GridWorldPosition + new float3(.5f, 0f, .5f);
            mouseGridPosition.FoundationGridCenterPosition =
                mouseGridPosition.FoundationSnappedWorldPosition +
                new float3(mapSettings.GridSize.x * .5f, 0, mapSettings.GridSize.y * .5f);
            
            mouseGridPosition.Elevation = 0;
        }
    }
}
