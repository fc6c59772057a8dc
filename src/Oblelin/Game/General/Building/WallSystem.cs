/*
 * For a wall entity, sets its tile controller's four neighbour flags from whether each adjacent
 * grid cell holds a wall of the same type, then removes the marker that asked for the refresh.
 * Neighbours are found by turning each adjacent grid position into a cell index with the current
 * zone's map size, then reading that index from a per-cell entity buffer.
 */
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.General.Building
{
    /// <summary>
    /// Just get all walls and see if it is adjacent to a wall
    /// </summary>
    [UpdateAfter( typeof( GridPositionSystem ) )]
    [UpdateInGroup( typeof( CurrentZoneSystemGroup ) )]
    public partial class WallSystem : SystemBase
    {
        /// <summary>
        /// Cached in OnCreate and read on every refresh for the map size that GridToIndex needs.
        /// </summary>
        private CurrentZoneSystemGroup m_zoneProvider;

        protected override void OnCreate()
        {
            base.OnCreate();
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }

        /// <summary>
        /// The buffer is expected to hold one entity per map cell, indexed the same way GridToIndex
        /// numbers cells.
        /// </summary>
        private void UpdateController( Entity entity, TileableBuildingController controller,
                                       in GridPositionComponent gridPositionComponent,
                                       in DynamicBuffer<Entity> entities, in WallComponent wallComponent,
                                       EntityCommandBuffer ecb)
        {
            // Get all four directions
            var mapSize = m_zoneProvider.MapSettings.MapSize;
            var gridPosition = gridPositionComponent.Value;

            var leftIndex = gridPosition.Left().GridToIndex(mapSize);
            var rightIndex = gridPosition.Right().GridToIndex(mapSize);
            var topIndex = gridPosition.Top().GridToIndex(mapSize);
            var bottomIndex = gridPosition.Bottom().GridToIndex(mapSize);
            
            // A neighbour only counts when its WallType equals this wall's, so walls of different
            // types do not join up.
            controller.HasLeft = Exists( leftIndex, entities,wallComponent.WallType );
            controller.HasRight = Exists( rightIndex, entities,wallComponent.WallType );
            controller.HasTop = Exists( topIndex, entities,wallComponent.WallType );
            controller.HasBottom = Exists( bottomIndex, entities,wallComponent.WallType );
            controller.Validate();
            
            // The removal is recorded in the command buffer, so it only takes effect when that
            // buffer is played back, not during this call.
            ecb.RemoveComponent<AdjacentWallsInvalidComponent>( entity );
        }

        /// <summary>
        /// Returns false for an index outside the buffer (for example -1), for an entity that no
        /// longer exists, for an entity without WallComponent, or for a wall of another type.
        /// </summary>
        private bool Exists( int index, in DynamicBuffer<Entity> entities, WallType wallType )
        {
            if ( index >= 0 && index < entities.Length )
            {
                var entity = entities[index];
                if ( EntityManager.Exists( entity ) )
                {
                    if ( EntityManager.HasComponent<WallComponent>( entity ) )
                    {                  
                        return EntityManager.GetComponentData<WallComponent>( entity ).WallType == wallType;
                    }
                }
            }

            return false;
        }
    }
}
