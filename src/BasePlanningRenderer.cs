/*
 * Draws base-planning tile overlays with Graphics.DrawMesh over a rectangle of grid cells. Each
 * mesh is placed at its cell's centre plus TerrainOffset and the shared HEIGHT_OFFSET, and scaled
 * by SCALE. The simple DrawFoundation overload marks cells that already hold a foundation, and
 * DrawTile paints one material over every grid block of a rectangle. The args-based DrawFoundation
 * works in two passes: it first classifies every cell as own entry tile, other entry tile, or
 * blocked by a building or resource, then picks each tile's material. The second pass needs the
 * first because a default tile's material depends on whether any cell in the rectangle was
 * blocked. Materials left out of the args fall back to the BasePlanningConfig singleton.
 */
using System;
using System.Collections.Generic;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;

using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Oblelin.Game.ResourceNodes;
using Oblelin.Game.Research;

public static class BasePlanningRenderer
{
    /// <summary>
    /// Uniform scale applied to every tile mesh drawn by this class.
    /// </summary>
    static readonly Vector3 SCALE = new Vector3(0.4f, 0.4f, 0.4f);
    /// <summary>
    /// Added to every tile position, so each mesh sits 0.1 units above the foundation or ground
    /// height it is drawn at.
    /// </summary>
    static readonly float3 HEIGHT_OFFSET = new float3(0, 0.1f, 0);

    /// <summary>
    /// Draws overall foundation in the rectangular area [low Inclusive and high Exclusive).
    /// </summary>
    /// <param name="camera"></param>
    /// <param name="rect">Area in terrain coordinate.</param>
    /// <param name="mapSettings"></param>
    public static void DrawFoundation(Camera camera, RectInt rect, MapSettingsComponent mapSettings, DynamicBuffer<MapTerrainData> mapTerrainDatas, Mesh mesh, Material material)
    {
        // Steps one cell at a time and indexes the buffer without a range check, so rect must lie
        // inside the map.
        for (int z = 0; z < rect.height; z += 1)
        {
            var posZ = rect.yMin + z;
            for (int x = 0; x < rect.width; x += 1)
            {
                var posX = rect.xMin + x;
                var gridPos = new int2(posX, posZ);
                var index = gridPos.GridToIndex(mapSettings.MapSize);

                var mapTerrainData = mapTerrainDatas[index];

                if (mapTerrainData.FoundationType != FoundationType.None)
                {
                    // Centres the mesh in its grid block: for gridPos (3,5), GridSize (2,2) and
                    // zero TerrainOffset, the mesh lands at (4, FoundationHeight + 0.1, 6).
                    var matrix = Matrix4x4.TRS(new float3(gridPos.x + mapSettings.GridSize.x / 2f, mapSettings.FoundationHeight, gridPos.y + mapSettings.GridSize.y / 2f) + mapSettings.TerrainOffset + HEIGHT_OFFSET, Quaternion.identity, SCALE);
                    // Draws on layer 0 for this camera only, with shadow casting and shadow
                    // receiving both turned off.
                    Graphics.DrawMesh(mesh, matrix, material, 0, camera, 0, null, false, false);
                }
            }
        }
    }

    public static void DrawFoundation(BasePlanningRendererArgs args)
    {
        var config = SingletonScriptableObject<BasePlanningConfig>.Instance;

        var camera = args.Camera;
        var rect = args.Rect;
        var mapTerrainDatas = args.MapTerrainDatas;
        var mapSettings = args.MapSettings;
        var buildings = args.Buildings;
        var derelictBuildings = args.DerelictBuildings;
        var drawDefaultTile = args.DrawDefaultTile;
        // Each material left null in args falls back to the matching BasePlanningConfig asset, and
        // the hologram material serves as the default tile.
        var entryTileMaterial = args.EntryTileMaterial ?? config.EntryTileMaterial;
        var blockedMaterial = args.BlockedMaterial ?? config.BlockedMaterial;
        var defaultMaterial = args.DefaultMaterial ?? config.HologramMaterial;
        var currentEntityEntryTiles = args.CurrentEntityEntryTiles;

        var blockedDefaultTile = args.BlockedDefaultTile ?? config.BlockedDefaultTile;
        var blockedEntryTile = args.BlockedEntryTile ?? config.BlockedEntryTile;

        var entryTileTextureRotation = config.EntryTileTextureRotation;
        var mesh = config.FoundationMesh;

        var zone = ECS.CurrentZoneQuery.GetSingletonEntity();
        // Holds one entity per map cell, indexed the same way as mapTerrainDatas; it is used below
        // to find the building occupying a cell.
        var mapBuildingEntities = ECS.GetDynamicBuffer<MapEntityData>(zone).Reinterpret<Entity>();
        // Spatial structure of resource entities in the current zone, queried once per cell with
        // that cell's grid-sized box.
        var qtResource = ECS.GetExistingSystem<ResourceSystem>().GetResources(ECS.GetShared<ZoneComponent>(zone).Zone);
        var resourceResults = new List<Entity>();
        // Despite its name, this is set when any cell is blocked by a building or by a resource;
        // it only changes how unblocked default tiles are drawn.
        var blockedByAnyResource = false;

        // Tile data is collected in a pooled list that is returned to the pool when the method
        // exits.
        using var _ = ListPool<DrawTileData>.Get(out var drawTileDatas);
        for (int z = 0; z < rect.height; z += 1)
        {
            var posZ = rect.yMin + z;
            for (int x = 0; x < rect.width; x += 1)
            {
                var posX = rect.xMin + x;
                var gridPos = new int2(posX, posZ);
                var index = gridPos.GridToIndex(mapSettings.MapSize);

                // Cells whose index falls outside the terrain buffer are dropped and get no tile
                // at all.
                if (index >= 0 && index < mapTerrainDatas.Length)
                {
                    var mapTerrainData = mapTerrainDatas[index];

                    // Check entry tile
                    var isSelfEntryTile = currentEntityEntryTiles.Contains(new(gridPos.x, gridPos.y));
                    var entryTileRotation = Quaternion.identity;
                    // Every own entry tile gets the same rotation, which turns the configured
                    // texture direction from the rectangle's centre toward the entry area's
                    // centre. For a rect centred at (5,5) and entry tiles centred at (5,8), the
                    // texture faces +z.
                    if (isSelfEntryTile)
                    {
                        entryTileRotation = BasePlanningUtils.GetEntryTileRotation(entryTileTextureRotation, currentEntityEntryTiles, rect);
                    }

                    var drawTileData = new DrawTileData()
                    {
                        Position = gridPos,
                        Rotation = entryTileRotation,
                        IsSelfEntryTile = isSelfEntryTile,
                    };

                    // Check mouse hover tile is valid, for tiles, check if the tile is blocked by any resource
                    // Aggregate all resource entities in the tile
                    qtResource.QueryData(gridPos, new(gridPos.x + mapSettings.GridSize.x, gridPos.y + mapSettings.GridSize.y), resourceResults);

                    // A resource blocks the cell only if it still exists, blocks buildings, is not
                    // a stump and is not marked with ResourceNodeBlockedComponent; one match is
                    // enough to stop the loop.
                    foreach (var resourceEntity in resourceResults)
                    {
                        if (ECS.Exists(resourceEntity)
                            && ECS.Has<ResourceBlockBuildingsComponent>(resourceEntity)
                            && !ECS.Has<StumpStageComponent>(resourceEntity)
                            && !ECS.Has<ResourceNodeBlockedComponent>(resourceEntity))
                        {
                            drawTileData.BlockedByResource = true;
                            break;
                        }
                    }

                    // The shared results list is emptied so the next cell's check sees only its
                    // own query results.
                    resourceResults.Clear();

                    // Check tile has entry tile
                    if (mapTerrainData.EntryTileCount > 0)
                    {
                        // A cell holding entry tiles of already placed objects blocks this
                        // placement, unless it is one of the current entity's own entry tiles.
                        drawTileData.IsEntryTile = true;
                        drawTileData.BlockedByBuilding = !drawTileData.IsSelfEntryTile;
                    }
                    // Check if the tile is blocked by existed building or derelict building
                    else
                    {
                        // Only non-entry cells are tested for an occupying building, a derelict
                        // building, unbuildable terrain or TerrainType.None.
                        var entityInTile = mapBuildingEntities[index];

                        if (buildings.HasComponent(entityInTile)
                            || derelictBuildings.HasComponent(entityInTile)
                            || !mapTerrainData.IsBuildable
                            || mapTerrainData.TerrainType == TerrainType.None)
                        {
                            drawTileData.BlockedByBuilding = true;
                        }
                    }

                    // Update is hover on blocked tile, only applicable when default tile is drawn
                    if (drawTileData.BlockedByBuilding || drawTileData.BlockedByResource)
                    {
                        blockedByAnyResource = true;
                    }

                    drawTileDatas.Add(drawTileData);
                }
            }
        }


        // Material priority per tile runs as follows: own entry tile (blockedEntryTile if
        // blocked), then blockedMaterial for any blocked cell, then entryTileMaterial for other
        // entry tiles, then default tiles. With DrawDefaultTile false, free tiles still draw with
        // defaultMaterial; the flag only decides whether blockedDefaultTile may replace it.
        for (int i = 0; i < drawTileDatas.Count; i++)
        {
            var tileData = drawTileDatas[i];
            var gridPos = tileData.Position;

            var material = defaultMaterial;
            if (tileData.IsSelfEntryTile)
            {
                material = tileData.BlockedByBuilding ? blockedEntryTile : entryTileMaterial;
            }
            else if (tileData.BlockedByBuilding || tileData.BlockedByResource)
            {
                material = blockedMaterial;
            }
            else if (tileData.IsEntryTile)
            {
                material = entryTileMaterial;
            }
            else if (drawDefaultTile)
            {
                // Example: in a 2x2 footprint where one cell holds a blocking tree, that cell
                // draws blockedMaterial. The other three draw blockedDefaultTile when both
                // DrawDefaultTile and DrawBlockedDefaultTile are set.
                if (blockedByAnyResource && args.DrawBlockedDefaultTile)
                {
                    material = blockedDefaultTile;
                }
                else
                {
                    material = defaultMaterial;
                }
            }

            // Rotation is identity for every tile except the current entity's own entry tiles.
            var matrix = Matrix4x4.TRS(new float3(gridPos.x + mapSettings.GridSize.x / 2f, mapSettings.FoundationHeight, gridPos.y + mapSettings.GridSize.y / 2f) + mapSettings.TerrainOffset + HEIGHT_OFFSET, tileData.Rotation, SCALE);
            Graphics.DrawMesh(mesh, matrix, material, 0, camera);
        }
    }

    /// <summary>
    /// Draws overall tile in the rectangular area [low Inclusive and high Exclusive).
    /// </summary>
    /// <param name="camera"></param>
    /// <param name="rect">Area in terrain coordinate.</param>
    /// <param name="mapSettings"></param>
    /// <param name="aboveFoundation"></param>
    public static void DrawTile(Camera camera, RectInt rect, Material material, Quaternion rotation, MapSettingsComponent mapSettings, bool aboveFoundation = false, RectInt exclude = default)
    {
        var mesh = SingletonScriptableObject<BasePlanningConfig>.Instance.FoundationMesh;
        // Steps by GridSize, drawing one mesh per grid block rather than per cell; a rect 4 wide
        // with GridSize.x of 2 gets columns at xMin and xMin + 2.
        for (int z = 0; z < rect.height; z += mapSettings.GridSize.y)
        {
            var posZ = rect.yMin + z;
            for (int x = 0; x < rect.width; x += mapSettings.GridSize.x)
            {
                var posX = rect.xMin + x;
                var gridPos = new int2(posX, posZ);
                var index = gridPos.GridToIndex(mapSettings.MapSize);

                // The default exclude rect has zero size and so contains no position; indexes
                // outside the terrain array are skipped.
                if (exclude.Contains(gridPos.ToVector2Int()) || index < 0 || index >= mapSettings.TerrainArraySize)
                {
                    continue;
                }

                // Tiles sit at FoundationHeight when drawn above foundations, and at ground height
                // 0 otherwise.
                var foundationHeight = aboveFoundation ? mapSettings.FoundationHeight : 0f;
                var matrix = Matrix4x4.TRS(new float3(gridPos.x + mapSettings.GridSize.x / 2f, foundationHeight, gridPos.y + mapSettings.GridSize.y / 2f) + mapSettings.TerrainOffset + HEIGHT_OFFSET, rotation, SCALE);

                Graphics.DrawMesh(mesh, matrix, material, 0, camera);
            }
        }
    }
}
