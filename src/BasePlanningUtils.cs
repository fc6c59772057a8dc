#region

using System.Collections.Generic;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Oblelin.Game.ResourceNodes;

#endregion

public static class BasePlanningUtils
{
    private const                          int    ANGLE_0   = 0;
    private const                          int    ANGLE_90  = 90;
    private const                          int    ANGLE_180 = 180;
    private const                          int    ANGLE_270 = 270;

    public static float3 WorldToGrid(this float3 worldPos) =>
        math.floor(worldPos);

    /// <summary>
    /// Integer division truncates toward zero, so this snaps down only for non-negative positions.
    /// With gridSize 2, x 5 becomes 4, but x -1 becomes 0.
    /// </summary>
    public static float3 GetFoundationSnappedPosition(float3 gridPosition, int2 gridSize) =>
        new float3((int)gridPosition.x / gridSize.x * gridSize.x, 0, (int)gridPosition.z / gridSize.y * gridSize.y);

    /// <summary>
    /// Same truncation rule as the float3 overload.
    /// </summary>
    public static Vector2Int GetFoundationSnappedPosition(Vector2Int gridPosition, Vector2Int gridSize) =>
        new Vector2Int(gridPosition.x / gridSize.x * gridSize.x, gridPosition.y / gridSize.y * gridSize.y);

    /// <summary>
    /// Any yaw that is not a multiple of 180 after rounding swaps width and depth. For example 90
    /// turns (2,3) into (3,2), and 45 swaps it too.
    /// </summary>
    public static int2 GetSizeAfterRotation(int2 size, Quaternion rotation)
    {
        int rotationYRounded = (int)math.round(rotation.eulerAngles.y);
        bool isSizeChanged = rotationYRounded % ANGLE_180 != ANGLE_0;
        if (isSizeChanged)
        {
            return new int2(size.y, size.x);
        }

        return size;
    }

    /// <summary>
    /// Snap a object into the center of a 1x1 grid by itself size.
    /// </summary>
    /// <param name="worldPosition"></param>
    /// <param name="size"></param>
    /// <returns>Object snapped position represents in world position</returns>
    public static float3 GetObjectSnappedPosition(float3 worldPosition, int2 size)
    {
        float3 gridPosition = WorldToGrid(worldPosition);

        // Odd sizes are centred on a cell and even sizes on a grid line: size (3,2) at world
        // (4.7,0,1.2) gives (4.5,0,1).
        return gridPosition + new float3(0.5f * (size.x % 2), 0, 0.5f * (size.y % 2));
    }

    /// <summary>
    /// Snap a object into the center of a grid group by 1x1 individual grid size.
    /// </summary>
    /// <param name="worldPosition"></param>
    /// <param name="size"></param>
    /// <param name="gridSize"></param>
    /// <returns>Object snapped position represents in world position</returns>
    public static float3 GetObjectSnappedPosition(float3 worldPosition, int2 size, int2 gridSize)
    {
        float3 gridPosition   = WorldToGrid(worldPosition);
        float3 foundationPosition = GetFoundationSnappedPosition(gridPosition, gridSize);

        // Calculate the snapped position at center of the foundation
        float3 objectSnappedPosition = foundationPosition + 
                                       new float3(gridSize.x / 2 * (size.x / gridSize.x % 2), 0, 
                                                  gridSize.y / 2 * (size.y / gridSize.y % 2));
        return objectSnappedPosition;
    }

    /// <summary>
    /// Adds the cost to dest and never clears it, so callers must pass an empty dictionary or one
    /// they mean to add to. Cells are counted per grid group, not per cell.
    /// </summary>
    public static void GetFoundationConstructionTotalCost(Dictionary<ConfigId, int> dest, FoundationType foundationType,
                                                          TerrainType terrainType, RectInt area, in MapSettingsComponent mapSettings
                                                        , in DynamicBuffer<MapTerrainData> terrainData, bool isOverride = false)
    {
        var resourceSystem = ECS.GetExistingSystem<ResourceSystem>();
        var tmpResults = new List<Entity>();
        // Reads the current zone from ZoneManager, while the renderer uses the ECS zone query;
        // both are expected to refer to the same zone.
        var qt = resourceSystem.GetResources(Singleton<ZoneManager>.Instance.CurrentZone.Id);

        for (int x = area.xMin; x < area.xMax; x+=mapSettings.GridSize.x)
        {
            for (int y = area.yMin; y < area.yMax; y += mapSettings.GridSize.y)
            {
                var index = new int2(x, y).GridToIndex(mapSettings.MapSize);

                // Indices outside terrainData are skipped.
                if (index < 0 || index >= terrainData.Length)
                {
                    continue;
                }

                var mapTerrainData = terrainData[index];
                var foundationTypeExisting = mapTerrainData.FoundationType;
                var terrainTypeExsting = mapTerrainData.TerrainType;

                // Skip case:
                // Is override (replace) the same foundation type during foundation construction.
                // This may happend when trying to rebuild a derelict building.
                if ((foundationTypeExisting != FoundationType.None 
                    && foundationTypeExisting.IsNotDerelict() 
                    && !isOverride)
                    // Have already same foundation on the same terrain type
                    || foundationType == foundationTypeExisting 
                    // The terrain is not buildable because the type is not aligned.
                    || (terrainType & terrainTypeExsting) == TerrainType.None)
                {
                    continue;
                }

                qt.QueryData(new float2(x, y), new float2(x + mapSettings.GridSize.x, y + mapSettings.GridSize.y), tmpResults);

                bool isBlockedByResource = false;

                // Check for resource nodes
                for (int i = 0; i < tmpResults.Count; ++i)
                {
                    var entity = tmpResults[i];
                    // Unlike the renderer, this check ignores ResourceNodeBlockedComponent, so
                    // such nodes block the cost here but not the tile highlight.
                    if (ECS.Exists(entity)
                        && ECS.Has<ResourceBlockBuildingsComponent>(entity)
                        && !ECS.Has<StumpStageComponent>(entity))
                    {
                        isBlockedByResource = true;
                        break;
                    }
                }

                tmpResults.Clear();

                if (isBlockedByResource == true)
                {
                    // Don't count resource nodes
                    continue;
                }

                ItemUtils.CombineItems(dest,
                    Singleton<FoundationCostPair>.Instance.GetRequiredItemsByType(foundationType, terrainTypeExsting));
            }
        }
    }

    public static int GetBuildableObjectNumByConfig(EntityConfig config)
    {
        return ECS.GetExistingSystem<BuildingInitSystem>().GetBuildingNumByConfig(config);
    }


    /// <summary>
    /// Gets the rotation of the texture that is always to the exit tile.
    /// </summary>
    /// <returns></returns>
    public static Quaternion GetEntryTileRotation(Vector3 originalRotationOfTexture, RectInt entryTiles, RectInt occupiedTiles)
    {
        Quaternion entryTileRotation;
        // The direction points from the occupied rect's centre toward the entry tiles' centre,
        // flattened onto the XZ plane.
        var dirToExit = (entryTiles.center - occupiedTiles.center).ToVector3XZ().normalized;

        // For 180 degree rotation, the rotation is not calculated properly, so we have
        // to calculate it manually otherwise UnityEditor throws a warning.
        if (Mathf.Approximately(Vector3.Dot(originalRotationOfTexture, dirToExit), -1))
        {
            entryTileRotation = Quaternion.LookRotation(-originalRotationOfTexture, Vector3.up);
        }
        else
        {
            entryTileRotation = Quaternion.FromToRotation(originalRotationOfTexture, dirToExit);
        }

        return entryTileRotation;
    }
}
