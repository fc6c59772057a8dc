
/*
 * Draws the foundation preview for a building being planned in the current zone. Each frame,
 * unless the pointer is over a UI element, it visits every preview entity that has
 * render-foundation and calculated-occupied-tiles data. For each one it widens the occupied
 * rectangle to also cover any calculated entry tiles, then hands it to BasePlanningRenderer with
 * the zone's terrain buffer and map settings. The loop runs on the main thread without Burst
 * because it calls EntityManager and a static renderer.
 */
namespace Oblelin.Game.Building
{
    using Oblelin.Engine.GeneralECS.ZoneManagement;
    using Oblelin.Game.BaseCamp;
    using Oblelin.Game.BaseCamp.BasePlanning;
    using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
    using Oblelin.Game.General.Building;
    using Oblelin.Game.UI;
    using Unity.Collections;
    using Unity.Entities;
    using Unity.Mathematics;
    using UnityEngine;

    /// <summary>
    /// Running after these two systems means the calculated entry and occupied tile components read
    /// below were already written this frame.
    /// </summary>
    [UpdateAfter(typeof(RenderEntryTilesSystem))]
    [UpdateAfter(typeof(CalculateOccupiedTilesSystem))]
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class BuildingFoundationRenderSystem : SystemBase
    {
        private CurrentZoneSystemGroup m_zoneProvider;

        protected override void OnCreate()
        {
            base.OnCreate();
            // GetOrCreateSystem makes sure the group exists before it is used as the source of the
            // current zone and its map settings.
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }

        protected override void OnUpdate()
        {
            if (OblelinInputModule.IsOverUIElement())
            {
                return;
            }

            var terrainDataGetter = GetBufferFromEntity<MapTerrainData>();
            var mapSettings = m_zoneProvider.MapSettings;

            Entities
                .WithAll<BuildingPreviewComponent, RenderFoundationTilesComponent,
                    CalculatedOccupiedTilesComponent>()
                .WithoutBurst()
                .ForEach(
                    (Entity entity, in CalculatedOccupiedTilesComponent occupiedTilesComponent) =>
                    {
                        if (OblelinInputModule.IsOverUIElement())
                        {
                            return;
                        }
                        
                        // The terrain buffer belongs to the current zone entity, not to the
                        // preview entity being drawn.
                        var mapTerrainDatas = terrainDataGetter[m_zoneProvider.CurrentZoneEntity];
                        
                        var rect = occupiedTilesComponent.Value;
                        // Stays a zero-size rectangle at the origin when the entity has no
                        // calculated entry tiles, and is passed to the renderer in that form.
                        var entryTiles = new RectInt();
                        if (EntityManager.HasComponent<CalculatedEntryTilesComponent>(entity))
                        {
                            entryTiles = EntityManager.GetComponentData<CalculatedEntryTilesComponent>(entity).Value;
                            // Takes the bounding box of both rectangles: an occupied rect at (2,2)
                            // of size (3,3) with an entry rect at (3,5) of size (1,1) gives min
                            // (2,2), max (5,6) and size (3,4).
                            var min = Vector2Int.Min(entryTiles.min, rect.min);
                            var size = Vector2Int.Max(entryTiles.max, rect.max) - min;

                            rect = new RectInt(min, size);
                        }

                        // The building and derelict-building lookups are fetched per entity so the
                        // renderer can check other buildings on the tiles it draws.
                        BasePlanningRenderer.DrawFoundation(new BasePlanningRendererArgs()
                        {
                            Camera = null, 
                            Rect = rect,
                            CurrentEntityEntryTiles = entryTiles,
                            MapTerrainDatas = mapTerrainDatas,
                            MapSettings = mapSettings,
                            Buildings = GetComponentDataFromEntity<BuildingComponent>(),
                            DerelictBuildings = GetComponentDataFromEntity<DerelictBuildingComponent>(),
                            DrawDefaultTile = true,
                            DrawBlockedDefaultTile = true,
                        });
                    }
                ).Run();
        }
    }
}
