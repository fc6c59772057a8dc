/*
 * Builds the per-zone map data used by base planning. When OnUpdate runs for a zone entity it tags
 * it with TerrainComponent, loads the zone's config object from the object database and, only if
 * that zone has a ZoneGridComponent, attaches the map settings, a per-tile terrain buffer, a
 * per-tile entity buffer and a foundation-instance array sized from the same map and grid sizes.
 * It then adds RequestHQConnectionRebuildComponent and an UpdateFoundationDataComponent with
 * Animate off. TerrainComponent is added before the grid check, so zones without a grid get it
 * too.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Terrain
{
    public struct MapSettingsComponent : IComponentData
    {
        /// <summary>
        /// Integer division of the tile count by both grid sides: a 64x64 map with 4x4 foundations
        /// gives 4096 / 4 / 4 = 256 instances.
        /// </summary>
        public int FoundationArraySize => MapSize.x * MapSize.y / GridSize.x / GridSize.y;
        public int TerrainArraySize => MapSize.x * MapSize.y;

        public int2 MapSize;
        public int2 GridSize;
        public float3 TerrainOffset;
        public float FoundationHeight;
    }

    [System.Serializable]
    public struct MapTerrainData : IBufferElementData
    {
        /// <summary>
        /// Leaves FoundationType at the enum's default value and IsWalkable false; EmptyFoundation
        /// differs only in setting FoundationType to Normal.
        /// </summary>
        public static MapTerrainData Empty = new MapTerrainData()
        {
            TerrainType = TerrainType.Ground,
            IsBuildable = true
        };

        public static MapTerrainData EmptyFoundation = new MapTerrainData()
        {           
            FoundationType = FoundationType.Normal,
            TerrainType = TerrainType.Ground,
            IsBuildable = true
        };
        
        public FoundationType FoundationType;
        public bool IsWalkable;
        public bool IsBuildable;
        /// <summary>
        /// Only zeroed here and printed by ToString; nothing shown increments it.
        /// </summary>
        public int EntryTileCount;

        public TerrainType TerrainType;

        public override string ToString()
        {
            return string.Format("MapTerrainData[EntryTileCount={0}, FoundationType={1}, IsBuildable={2}, TerrainType={3}]",
                EntryTileCount,
                FoundationType,
                IsBuildable,
                TerrainType);

        }
    }
    
    [UpdateInGroup(typeof(InitializationSystemGroup))]
    public partial class MapTerrainSystem : MainThreadSystemBase
    {
        /// <summary>
        /// ResizeUninitialized leaves element contents unspecified, so the loop must write every
        /// one of the mapSize entries. Indices the zone's terrain data does not cover, or all
        /// indices if it is null, fall back to Normal foundation on Ground. Every tile starts
        /// buildable and not walkable; TileArea components later adjust tiles on zone load.
        /// </summary>
        private void CreateMapTerrainData(Entity entity, ZoneGridComponent zoneGrid)
        {
            var data = EntityManager.AddBuffer<MapTerrainData>(entity);
            var mapSize = zoneGrid.MapSize.x * zoneGrid.MapSize.y;
            data.ResizeUninitialized(mapSize);
            var terrainData = zoneGrid.GetTerrainData();

            for (var i = 0; i < mapSize; i++)
            {
                var localFoundationType = terrainData != null && i < terrainData.Length ? terrainData[i].FoundationType : FoundationType.Normal;
                var localTerrainType = terrainData != null && i < terrainData.Length ? terrainData[i].TerrainType : TerrainType.Ground;
                data[i] = new MapTerrainData()
                {
                    FoundationType = localFoundationType,
                    TerrainType = localTerrainType,
                    IsBuildable = true
                };
            }
        }

        private void CreateMapSettings(Entity entity, ZoneGridComponent zoneGrid)
        {
            var entityManager = EntityManager;
            entityManager.AddComponentData(entity, new MapSettingsComponent()
            {
                MapSize = new int2(zoneGrid.MapSize.x, zoneGrid.MapSize.y),
                GridSize = new int2(zoneGrid.GridSize.x, zoneGrid.GridSize.y),
                TerrainOffset = zoneGrid.TerranOffset,
                FoundationHeight = zoneGrid.FoundationHeight
            
            });            
        }
        
        /// <summary>
        /// Same uninitialized resize as the terrain buffer, so each slot is explicitly set to
        /// Entity.Null to mean no entity on that tile.
        /// </summary>
        private void CreateMapEntityData(Entity entity, ZoneGridComponent zoneGrid)
        {

            var mapSize = zoneGrid.MapSize.x * zoneGrid.MapSize.y;
            var data = EntityManager.AddBuffer<MapEntityData>(entity);
            data.ResizeUninitialized(mapSize);
            for (var i = 0; i < data.Length; i++)
            {
                data[i] = new MapEntityData()
                {
                    Value = Entity.Null,
                };
            }
        }

        /// <summary>
        /// Uses the same integer-division size as MapSettingsComponent.FoundationArraySize;
        /// elements start at their default values.
        /// </summary>
        private void CreateFoundationsArray(Entity entity, ZoneGridComponent zoneGrid)
        {
            var arraySize = zoneGrid.MapSize.x * zoneGrid.MapSize.y / zoneGrid.GridSize.x / zoneGrid.GridSize.y;

            var entityManager = EntityManager;
            entityManager.AddComponentObject(entity, new FoundationInstancesComponent()
            {
                Value = new FoundationInstanceData[arraySize]
            });
        }

        /// <summary>
        /// The map data is built only when the zone config has a ZoneGridComponent; otherwise the
        /// entity gets TerrainComponent alone.
        /// </summary>
        private void OnUpdate(Entity entity, in ZoneComponent zoneComponent)
        {
            var entityManager = EntityManager;
            entityManager.AddComponent<TerrainComponent>(entity);

            var zone = (Zone)SingletonScriptableObject<ObjectDatabase>.Instance.GetObject(zoneComponent.Zone);
            if (!zone.TryGetComponent(out ZoneGridComponent zoneGrid))
                return;
            
            CreateMapSettings(entity, zoneGrid);
            CreateMapTerrainData(entity, zoneGrid);
            CreateMapEntityData(entity, zoneGrid);
            CreateFoundationsArray(entity, zoneGrid);
            
            entityManager = EntityManager;
            entityManager.AddComponent<RequestHQConnectionRebuildComponent>(entity);
            entityManager = EntityManager;
            entityManager.AddComponentData(entity, new UpdateFoundationDataComponent()
            {
                Animate = false
            });
        }
    }
}
