/*
 * Holds the mouse's hit on the terrain plane, its clamped cell, that cell snapped to the
 * foundation grid and their centres; the two properties turn cell indices into float3 with y set
 * to zero.
 */
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.BaseCamp.BasePlanning
{
    public struct MouseGridPositionComponent : IComponentData
    {
        public float3 WorldPosition;
        public float3 GridCenterPosition;
        public float3 FoundationGridCenterPosition;
        public int2 GridPosition;
        public int2 FoundationSnappedGridPosition;
        public float Elevation;
        public bool IsMouseOnGrid;

        public float3 GridWorldPosition => new float3(GridPosition.x, 0, GridPosition.y);
        public float3 FoundationSnappedWorldPosition =>
            new float3(FoundationSnappedGridPosition.x, 0, FoundationSnappedGridPosition.y);
    }
}
