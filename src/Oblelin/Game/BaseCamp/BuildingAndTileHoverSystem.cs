/*
 * Finds which building footprint and which entry tile lie under the mouse grid position, and
 * publishes both results each frame. OnCreate creates a bare entity, and OnUpdate reads the mouse
 * position from that entity only. It then scans every entity with occupied tiles, then every
 * entity with entry tiles, and writes the two hits into every BuildingHoverComponent and
 * EntryTileHoverComponent.
 */
using Oblelin.Engine;
using Oblelin.Game.Building;
using Oblelin.Game.BaseCamp.BasePlanning;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp {
    public class BuildingAndTileHoverSystem
        : SystemBase
    {
        /// <summary>
        /// Handle to the entity created in OnCreate. This class never adds a
        /// MouseGridPositionComponent to it, so OnUpdate does nothing until one is attached.
        /// </summary>
        public Entity Entity => m_entity;

        private Entity m_entity;

        protected override void OnCreate()
        {
            base.OnCreate();

            RequireForUpdate(GetEntityQuery(ComponentType.ReadWrite<BuildingHoverComponent>()));
            RequireForUpdate(GetEntityQuery(ComponentType.ReadOnly<MouseGridPositionComponent>()));
            
            m_entity = EntityManager.CreateEntity();
        }

        protected override void OnUpdate() {
            // The hover entity carries its own mouse position while base planning runs; a mode's
            // state entity (cleanup, relocation, deconstruction) carries another beside it.
            if (!EntityManager.HasComponent<MouseGridPositionComponent>(m_entity))
            {
                return;
            }

            var mouseGridPos = EntityManager.GetComponentData<MouseGridPositionComponent>(m_entity);

            var mousePos = BasePlanning.Terrain.GridUtils.ToVector2Int(mouseGridPos.GridPosition);
            var hoveredBuilding = Entity.Null;

            // When several footprints contain the tile, the last one visited wins.
            // RectInt.Contains excludes the max edge: a rect at (2,3) with size (2,2) holds (3,4)
            // but not (4,4).
            Entities.ForEach((Entity entity, in OccupiedTilesComponent occupiedTilesComponent) => {
                RectInt occupiedTiles = occupiedTilesComponent.OccupiedTiles;

                if (occupiedTiles.Contains(mousePos)) {
                    hoveredBuilding = entity;
                }
            })
            .WithoutBurst()
            .Run();
            
            var hoveredEntryTile = Entity.Null;

            Entities.ForEach((Entity entity, in EntryTilesComponent entryTilesComponent) => {
                RectInt entryTile = entryTilesComponent.EntryRect;

                if (entryTile.Contains(mousePos)) {
                    hoveredEntryTile = entity;
                }
            })
            .WithoutBurst()
            .Run();
            
            // Every hover holder gets the same result, and Entity.Null is written when nothing
            // matched, which clears the previous hover.
            Entities.ForEach((ref BuildingHoverComponent buildingHoverComponent) =>
            {
                buildingHoverComponent.Current = hoveredBuilding;
            })
                .Run();

            Entities.ForEach((ref EntryTileHoverComponent entryTileHoverComponent) =>
                {
                    entryTileHoverComponent.Current = hoveredEntryTile;
                })
                .Run();
        }
    }
}
