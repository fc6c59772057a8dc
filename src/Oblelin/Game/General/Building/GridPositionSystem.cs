/*
 * When a building first enters the current zone, marks it and its four grid neighbours so their
 * wall pieces get recomputed. Each building with both BuildingInitComponent and ZoneComponent has
 * its cell turned into flat indices of the left, right, top and bottom neighbours. Those indices
 * are looked up in the zone's OccupiedTiles buffer. Every neighbour found, and the building
 * itself, gets AdjacentWallsInvalidComponent through a command buffer that plays back at the end
 * of simulation. Ordering after OccupiedTilesSystem lets the lookup read the buffer after that
 * system's update in the same frame.
 */
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Unity.Entities;

namespace Oblelin.Game.General.Building
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(OccupiedTilesSystem))]
    public class GridPositionSystem : SystemBase
    {
        private CurrentZoneSystemGroup m_zoneProvider;
        
        protected override void OnCreate()
        {
            base.OnCreate();
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }

        /// <summary>
        /// Skips indices outside the buffer, such as a negative index for a neighbour cell, so only
        /// real buffer slots are read.
        /// </summary>
        void InvalidateSide(EntityCommandBuffer ecb, DynamicBuffer<Entity> entities, int index)
        {
            if (index < 0 || index >= entities.Length)
            {
                return;
            }

            var entity = entities[index];
            // Marks an occupant only if it still exists and is grid-placed; other entities in the
            // slot are left alone.
            if (!EntityManager.Exists(entity) || !EntityManager.HasComponent<GridPositionComponent>(entity))
            {
                return;
            }
            ecb.AddComponent<AdjacentWallsInvalidComponent>(entity);
        }

        protected override void OnUpdate()
        {
            var ecb = World.GetOrCreateSystem<EndSimulationEntityCommandBufferSystem>().CreateCommandBuffer();
            // Fetched once per update and shared by all four neighbour lookups of every building.
            var entities = m_zoneProvider.OccupiedTiles;
            Entities
                .WithAll<BuildingInitComponent, ZoneComponent>()
                .ForEach((Entity entity, in GridPositionComponent gridPositionComponent) =>
                {
                    var mapSettingsComponent = m_zoneProvider.MapSettings;
                    var gridPosition = gridPositionComponent.Value;
                    // Each side goes from a cell offset to a flat index with the map size, so the
                    // same buffer serves as a 2D lookup.
                    var left = GridUtils.GridToIndex(GridUtils.Left(gridPosition), mapSettingsComponent.MapSize);
                    var right = GridUtils.GridToIndex(GridUtils.Right(gridPosition), mapSettingsComponent.MapSize);
                    var top = GridUtils.GridToIndex(GridUtils.Top(gridPosition), mapSettingsComponent.MapSize);
                    var bottom = GridUtils.GridToIndex(GridUtils.Bottom(gridPosition), mapSettingsComponent.MapSize);
                    InvalidateSide(ecb, entities, left);
                    InvalidateSide(ecb, entities, right);
                    InvalidateSide(ecb, entities, top);
                    InvalidateSide(ecb, entities, bottom);
                    // The new building is marked too, so it works out its own shape from its
                    // neighbours.
                    ecb.AddComponent<AdjacentWallsInvalidComponent>(entity);
                    
                }).WithStructuralChanges().Run();
        }
    }
}
