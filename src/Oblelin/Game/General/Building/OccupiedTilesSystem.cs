/*
 * Claims map tiles for buildings that carry a building or derelict init component. Each update, it
 * marks every tile in a building's occupied rectangle in the map's per-tile entity buffer,
 * queueing destruction of any other existing entity that held the tile. It then recalculates
 * terrain data for entry rectangles. It runs in the current zone group, after both init systems.
 */
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.General.Building
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(BuildingInitSystem))]
    [UpdateAfter(typeof(DerelictBuildingInitSystem))]
    public class OccupiedTilesSystem : SystemBase
    {
        private CurrentZoneSystemGroup m_zoneProvider;

        protected override void OnCreate()
        {
            base.OnCreate();
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }

        protected override void OnUpdate()
        {
            // GetSingletonEntity throws unless exactly one entity has MapSettingsComponent.
            Entity mapEntity = GetSingletonEntity<MapSettingsComponent>();
            MapSettingsComponent mapSettings = EntityManager.GetComponentData<MapSettingsComponent>(mapEntity);
            DynamicBuffer<Entity> entitiesBuffer = EntityManager.GetBuffer<MapEntityData>(mapEntity).Reinterpret<Entity>();
            DynamicBuffer<MapTerrainData> mapTerrainData = EntityManager.GetBuffer<MapTerrainData>(mapEntity);
            // Destructions are recorded here and played back at the end of simulation, so entities
            // replaced below still exist for the rest of this frame.
            EntityCommandBuffer ecb = World.GetOrCreateSystem<EndSimulationEntityCommandBufferSystem>().CreateCommandBuffer();

            Entities.WithAll<OccupiedTilesComponent>()
            .WithAny<BuildingInitComponent, DerelictBuildingInitComponent>()
            .ForEach((Entity entity, in OccupiedTilesComponent occupiedTilesComponent) =>
            {
                RectInt occupiedTiles = occupiedTilesComponent.OccupiedTiles;
                // The max bounds are exclusive; x 2 with width 3 covers columns 2, 3 and 4.
                for (int x = occupiedTiles.xMin; x < occupiedTiles.xMax; x++)
                {
                    for (int y = occupiedTiles.yMin; y < occupiedTiles.yMax; y++)
                    {
                        int index = GridUtils.GridToIndex(new int2(x, y), mapSettings.MapSize);

                        var currentEntity = entitiesBuffer[index];
                        // A tile that already points at this building is skipped, so a building is
                        // never queued to destroy itself.
                        if (currentEntity == entity) continue;
                        
                        // The Exists check skips tiles holding Entity.Null or an entity that is
                        // already gone, so only live occupants are queued for destruction.
                        if (this.EntityManager.Exists(currentEntity))
                        {
                            ecb.DestroyEntity(currentEntity);
                        }
                        // Writing the buffer directly needs the main-thread Run with WithoutBurst,
                        // which also allows EntityManager use inside the lambda.
                        entitiesBuffer[index] = entity;
                    }
                }
            })
            .WithoutBurst()
            .Run();

            Entities.WithAll<EntryTilesComponent>()
            .WithAny<BuildingInitComponent, DerelictBuildingInitComponent>()
            .ForEach((Entity entity, in EntryTilesComponent entryTilesComponent) =>
            {
                BuildingManagementHelper.RecalculateEntryTile(entryTilesComponent.EntryRect, mapSettings.MapSize, mapTerrainData, false);
            })
            .WithoutBurst()
            .Run();
        }
    }
}
