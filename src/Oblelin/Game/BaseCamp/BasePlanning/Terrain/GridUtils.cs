/*
 * Grid arithmetic for the base-planning map: converts tile coordinates to row-major buffer indices
 * and back, maps tiles to the coarser foundation-instance grid, and derives tile rectangles
 * covered by a rotated building and its entry strip. These functions assume x runs along a row of
 * width mapSize.x and y (world z) picks the row. They are called with the MapSize and GridSize
 * held in MapSettingsComponent.
 */
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Terrain
{
    public static class GridUtils
    {
        /// <summary>
        /// Row-major: for a map 10 tiles wide, tile (3,2) gives 3 + 2*10 = 23.
        /// </summary>
        public static int GridToIndex(this int2 grid, int2 mapSize)
        {
            return grid.x + grid.y * mapSize.x;
        }

        /// <summary>
        /// World x and z become tile x and y; the int cast truncates toward zero, so 2.9 becomes 2
        /// and -0.5 becomes 0.
        /// </summary>
        public static int GridToIndex(this float3 grid, int2 mapSize)
        {
            return GridToIndex(new int2((int)grid.x, (int)grid.z), mapSize);
        }

        /// <summary>
        /// Inverse of GridToIndex: index 23 on a 10-wide map gives (23 % 10, 23 / 10) = (3,2).
        /// </summary>
        public static int2 IndexToGrid(int index, int2 mapSize)
        {
            return new int2(index % mapSize.x, index / mapSize.x);
        }

        /// <summary>
        /// Integer division snaps the tile to its foundation cell first; with mapSize (16,16) and
        /// gridSize (4,4), tile (5,9) gives 1 + 2 * (16 / 4) = 9.
        /// </summary>
        public static int GridToFoundationInstanceIndex(this int2 grid, int2 mapSize, int2 gridSize)
        {
            return (grid.x / gridSize.x) + (grid.y / gridSize.y) * (mapSize.x / gridSize.x);
        }

        /// <summary>
        /// Returns the lower-left tile of the instance, not its cell coordinates: index 9 with the
        /// sizes above gives (1*4, 2*4) = (4,8).
        /// </summary>
        public static int2 IndexToFoundationGrid(int index, int2 mapSize, int2 gridSize)
        {
            return new int2(index % (mapSize.x / gridSize.x) * gridSize.x, index / (mapSize.x / gridSize.x) * gridSize.y);
        }

        /// <summary>
        /// Combine FoundationType and TerrainType into a single key using bit-wise operations.
        /// This is needed when searching a foundation instance that matches both types
        /// </summary>
        public static int GetFoundationKey(FoundationType foundationType, TerrainType terrainType)
        {
            // Shift binds tighter than |, so this is foundationType | (terrainType << 16):
            // foundation type in the low 16 bits, terrain type above them.
            return (int)foundationType | (int)terrainType << 16;
        }

        /// <summary>
        /// Given a grid position and grid size, get the max value of TerrainType for its entire foundation instance area
        /// </summary>
        public static TerrainType GetTerrainTypeForFoundation(int2 gridPosition, int2 gridSize, int2 mapSize, in DynamicBuffer<MapTerrainData> data)
        {
            // Starting at Ground means the result is never lower than Ground in enum order,
            // whatever the tiles hold.
            var terrainType = TerrainType.Ground;

            for (var i = 0; i < gridSize.x; i++)
            {
                for (var j = 0; j < gridSize.y; j++)
                {
                    var gridIndex = GridToIndex(gridPosition + new int2(i, j), mapSize);
                    var tile = data[gridIndex];
                    if (tile.TerrainType > terrainType)
                        terrainType = tile.TerrainType;
                }
            }

            return terrainType;
        }

        /// <summary>
        /// Rotating the half extents and taking their absolute value swaps width and depth for
        /// quarter turns. Size (4,2) at (6,0,5) unrotated gives start (4,4) and rect (4,4,4,2);
        /// rotated 90° about Y the half extents become (1,0,2), giving rect (5,3,2,4).
        /// </summary>
        public static RectInt CalculateOccupiedTiles(int2 size, float3 position, quaternion rotation)
        {
            var sizeHalfExt = new float3(size.x * 0.5f, 0, size.y * 0.5f);
            sizeHalfExt = math.abs(math.rotate(rotation, sizeHalfExt));

            var start = math.round(position - sizeHalfExt);
            return new RectInt((int)start.x, (int)start.z, (int)math.round(sizeHalfExt.x * 2), (int)math.round(sizeHalfExt.z * 2));
        }

        /// <summary>
        /// Builds a strip as wide as the building and gridSize.y deep, placed just past the
        /// building's local -z side, then rotated with it. Size (4,2), gridSize (2,2) at (6,0,5)
        /// unrotated: offset (0,0,-2), start (6-2, 5-1-2) = (4,2), rect (4,2,4,2).
        /// </summary>
        public static RectInt CalculateEntryTiles(int2 size, float3 position, quaternion rotation, int2 gridSize)
        {
            var sizeHalfExt = new float3(size.x * 0.5f, 0, size.y * 0.5f);
            var entryHalfExt = new float3(sizeHalfExt.x, 0, gridSize.y * 0.5f);
            var offset = new float3(0, 0, -sizeHalfExt.z - entryHalfExt.z);
            offset = math.rotate(rotation, offset);
            entryHalfExt = math.abs(math.rotate(rotation, entryHalfExt));

            var start = math.round(position - entryHalfExt + offset);
            return new RectInt((int)start.x, (int)start.z, (int)math.round(entryHalfExt.x * 2), (int)math.round(entryHalfExt.z * 2));
        }

        public static Vector2Int RandomPositionInsideRect(this RectInt rect)
        {
            // The integer Random.Range excludes its upper bound, so xMax and yMax are never
            // returned; for a zero-width side it returns the minimum.
            return new Vector2Int(UnityEngine.Random.Range(rect.xMin, rect.xMax), UnityEngine.Random.Range(rect.yMin, rect.yMax));
        }

        public static int2 ToInt2(this Vector2Int value)
        {
            return new int2(value.x, value.y);
        }

        public static float2 ToFloat2(this Vector2Int value)
        {
            return new float2(value.x, value.y);
        }

        public static Vector2Int ToVector2Int(this int2 value)
        {
            return new Vector2Int(value.x, value.y);
        }

        public static int2 Left(this int2 value)
        {
            return new int2(value.x - 1, value.y);
        }

        public static int2 Right(this int2 value)
        {
            return new int2(value.x + 1, value.y);
        }

        /// <summary>
        /// Top is +y and Bottom is -y, matching the row order used by GridToIndex.
        /// </summary>
        public static int2 Top(this int2 value)
        {
            return new int2(value.x, value.y + 1);
        }

        public static int2 Bottom(this int2 value)
        {
            return new int2(value.x, value.y - 1);
        }
    }
}
