/*
 * Validates the placement of each building preview after its occupied and entry tiles are
 * calculated. For each preview it reads the current zone's per-tile terrain and entity buffers.
 * Every occupied tile must have matching terrain and hold no building, derelict building or entry
 * tile. If the preview has entry tiles, those must lie on land with no building. The negated
 * result is passed to SyncComponent for BuildingBlockedComponent on the preview.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Engine.GeneralECS.Runtime.Common;
using UnityEngine;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using Random = Unity.Mathematics.Random;

namespace Oblelin.Game.General.Building
{
    [UpdateAfter(typeof(CalculateOccupiedTilesSystem))]
    [UpdateAfter(typeof(CalculateEntryTilesSystem))]
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class CheckTilesSystem : SystemBase
    {
        /// <summary>
        /// Supplies the current zone entity, whose buffers hold per-tile terrain and entity data,
        /// and the map settings used to turn grid positions into buffer indices.
        /// </summary>
        private CurrentZoneSystemGroup m_zoneProvider;

        protected override void OnCreate()
        {
            base.OnCreate();
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }

        protected override void OnUpdate()
        {
            // EntityManager is called inside the loop, which needs WithStructuralChanges, and that
            // in turn needs the loop to run without Burst.
            Entities
                        .WithStructuralChanges()
                        .WithoutBurst()
                        .ForEach((Entity entity, in CalculatedOccupiedTilesComponent occupiedTilesComponent, in ConfigComponent configComponent, in BuildingPreviewComponent buildingPreviewComponent) =>
                        {
                            // The lookups are fetched per entity, inside the loop, because a
                            // structural change made for an earlier entity invalidates lookups
                            // taken before it.
                            var buildingsCdfe = GetComponentDataFromEntity<BuildingComponent>(false);
                            var derelictBuildingsCdfe = GetComponentDataFromEntity<DerelictBuildingComponent>(false);
                            var terrainData = EntityManager.GetBuffer<MapTerrainData>(m_zoneProvider.CurrentZoneEntity);
                            // Views the MapEntityData buffer as plain Entity values, one per tile.
                            var entityData = EntityManager.GetBuffer<MapEntityData>(m_zoneProvider.CurrentZoneEntity).Reinterpret<Entity>();
                            var mapSettings = m_zoneProvider.MapSettings;

                            // The cast is unchecked, so every previewed config must implement
                            // IBuildableObjectInfo.
                            var terrainType = ((IBuildableObjectInfo)configComponent.Value).BuildableObjectInfo.RequiredTerrainType;
                            var occupiedRect = occupiedTilesComponent.Value;
                            bool occupiedTilesValid = CheckOccupiedTiles(occupiedRect, terrainType, buildingsCdfe, derelictBuildingsCdfe, mapSettings, terrainData, entityData);

                            // Entry tiles are checked only when the preview has them, and only if
                            // the occupied tiles already passed.
                            if (EntityManager.HasComponent<CalculatedEntryTilesComponent>(entity))
                            {                                
                                var entryTilesComponent = EntityManager.GetComponentData<CalculatedEntryTilesComponent>(entity);
                                occupiedTilesValid = occupiedTilesValid && CheckEntryTiles(entryTilesComponent.Value, buildingsCdfe, derelictBuildingsCdfe, mapSettings, entityData, terrainData);
                            }                            

                            EntityManager.SyncComponent<BuildingBlockedComponent>(entity, !occupiedTilesValid);
                        }).Run();
        }

        private bool CheckOccupiedTiles(RectInt rect, TerrainType terrainType, in ComponentDataFromEntity<BuildingComponent> buildings, in ComponentDataFromEntity<DerelictBuildingComponent> derelictBuildings,
                                        in MapSettingsComponent mapSettings, in DynamicBuffer<MapTerrainData> mapTerrainData, in DynamicBuffer<Entity> mapEntityData)
        {
            // Bounds are half-open: a rect at (4,6) sized 2x3 covers x 4..5 and y 6..8, six tiles
            // in all.
            for (int x = rect.xMin; x < rect.xMax; x++)
            {
                for (int y = rect.yMin; y < rect.yMax; y++)
                {
                    int index = GridUtils.GridToIndex(new int2(x, y), mapSettings.MapSize);

                    // Tiles that map outside the terrain data are skipped, so they never block
                    // placement.
                    if (index >= 0 && index < mapTerrainData.Length)
                    {
                        MapTerrainData terrain = mapTerrainData[index];

                        // Terrain types are bit flags, and a tile passes if it shares any flag
                        // with the required type. A tile whose EntryTileCount is above zero also
                        // blocks.
                        if ((terrain.TerrainType & terrainType) == 0 
                            || terrain.EntryTileCount > 0)
                        {
                            return false;
                        }

                        Entity tileEntity = mapEntityData[index];

                        // Any tile holding a building or derelict building entity blocks, and the
                        // first failing tile ends the scan.
                        if (buildings.HasComponent(tileEntity) || derelictBuildings.HasComponent(tileEntity))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private bool CheckEntryTiles(RectInt rect, in ComponentDataFromEntity<BuildingComponent> buildings, in ComponentDataFromEntity<DerelictBuildingComponent> derelictBuildings,
                                         in MapSettingsComponent mapSettings, in DynamicBuffer<Entity> mapEntityData, in DynamicBuffer<MapTerrainData> mapTerrainData)
        {
            for (int x = rect.xMin; x < rect.xMax; x++)
            {
                for (int y = rect.yMin; y < rect.yMax; y++)
                {
                    int index = GridUtils.GridToIndex(new int2(x, y), mapSettings.MapSize);

                    if (index >= 0 && index < mapTerrainData.Length)
                    {
                        MapTerrainData terrain = mapTerrainData[index];

                        // Entry tiles only need land: any terrain except None or Water passes.
                        // Unlike occupied tiles, EntryTileCount is not checked here, so entries
                        // may overlap other entry tiles.
                        if (terrain.TerrainType == TerrainType.None || terrain.TerrainType == TerrainType.Water)
                        {
                            return false;
                        }

                        Entity tileEntity = mapEntityData[index];

                        if (buildings.HasComponent(tileEntity) || derelictBuildings.HasComponent(tileEntity))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
