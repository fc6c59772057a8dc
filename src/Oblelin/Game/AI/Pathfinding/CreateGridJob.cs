using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;

namespace Oblelin.Game.AI.Pathfinding
{
    /// <summary>
    /// Fills the A* node array from the zone's map, one node per tile in row-major order: walkable
    /// as the terrain says, occupied by the building standing on the tile, unreached, with a
    /// Manhattan estimate to the end.
    /// </summary>
    [BurstCompile]
    public struct CreateGridJob : IJobParallelFor
    {
        private const int MOVE_STRAIGHT_COST = 10;

        public int2 endPosition;
        public int2 gridSize;
        public MapSettingsComponent mapSettings;
        [ReadOnly] public DynamicBuffer<MapTerrainData> terrainData;
        [ReadOnly] public ComponentDataFromEntity<BuildingComponent> buildingData;
        [ReadOnly] public DynamicBuffer<MapEntityData> entityData;
        [WriteOnly] public NativeArray<PathNode> pathNodeArray;

        public void Execute(int index)
        {
            int2 pos = new int2(index % gridSize.x, index / gridSize.x);
            Entity occupant = entityData[index].Value;

            pathNodeArray[index] = new PathNode
            {
                pos = pos,
                index = index,
                // Larger than any real path cost, so the first real cost found always wins.
                gCost = int.MaxValue,
                hCost = (math.abs(pos.x - endPosition.x) + math.abs(pos.y - endPosition.y)) * MOVE_STRAIGHT_COST,
                isWalkable = terrainData[index].IsWalkable,
                occupiedBy = occupant != Entity.Null && buildingData.HasComponent(occupant) ? occupant : Entity.Null,
                cameFromIndex = -1
            };
        }
    }
}
