/*
 * Groups everything one foundation draw needs: the camera, tile rectangles, the zone's terrain
 * buffer and map settings, per-entity lookups, draw flags and five materials.
 */
using Oblelin.Game.Building;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Terrain;

/// <summary>
/// Input of BasePlanningRenderer.DrawFoundation; a null material or tile falls back to the
/// BasePlanningConfig default.
/// </summary>
public struct BasePlanningRendererArgs
{
    public Camera Camera;
    public RectInt Rect;
    public RectInt CurrentEntityEntryTiles;
    public DynamicBuffer<MapTerrainData> MapTerrainDatas;
    public MapSettingsComponent MapSettings;
    /// <summary>
    /// Lookups by entity, so a tile's occupant can be checked for a building or derelict component.
    /// </summary>
    public ComponentDataFromEntity<BuildingComponent> Buildings;
    public ComponentDataFromEntity<DerelictBuildingComponent> DerelictBuildings;
    public bool DrawDefaultTile;
    public bool DrawBlockedDefaultTile;
    public Material EntryTileMaterial;
    public Material BlockedMaterial;
    public Material DefaultMaterial;
    public Material BlockedDefaultTile;
    public Material BlockedEntryTile;
}
