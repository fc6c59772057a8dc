/*
 * Flags the current zone for a headquarters connection refresh whenever a foundation is modified
 * or a building is constructed, by queuing a FoundationModifiedComponent on the zone entity. The
 * system only updates while some entity carries that component. It also has a helper that adds or
 * removes connection-graph edges between a foundation cell and its four orthogonal neighbours,
 * reading map settings from the owning system group.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Building;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    [UpdateInGroup(typeof(HQConnectionSystemGroup))]
    [UpdateAfter(typeof(HQBuildingRemoveSystem))]
    public partial class HQConnectionUpdaterSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Unit offsets are scaled by the grid size in UpdateAdjacentTiles, so each neighbour is
        /// one foundation cell away, not one tile.
        /// </summary>
        private static Vector2Int[] m_adjacentPositions { get; } = new Vector2Int[]
        {
            Vector2Int.up,
            Vector2Int.right,
            Vector2Int.down,
            Vector2Int.left,
        };

        private HQConnectionSystemGroup m_group;

        #region FRAMEWORK METHODS ------------------------------------------------------------------------------------

        protected override void OnCreate()
        {
            base.OnCreate();
            // Skips OnUpdate entirely while no entity has FoundationModifiedComponent.
            RequireForUpdate(EntityManager.CreateEntityQuery(ComponentType.ReadOnly<FoundationModifiedComponent>()));

            // Each listener added here must be removed in OnDestroy, or the bus keeps calling into
            // a destroyed system.
            EventBus.AddListener<Rect>(FoundationEvents.FOUNDATION_MODIFIED, OnFoundationModified);
            EventBus.AddListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingContructed);

            // The group provides the current zone entity and the map settings used below.
            m_group = World.GetOrCreateSystem<HQConnectionSystemGroup>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.RemoveListener<Rect>(FoundationEvents.FOUNDATION_MODIFIED, OnFoundationModified);
            EventBus.RemoveListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingContructed);
        }

        #endregion ------------------------------------------------------

        #region EVENTS -------------------------------------------

        private void OnBuildingContructed(BuildingConstructData a)
        {
            // Ignores the event data. The flag is added at end-of-simulation playback, so the
            // change is seen on a later update.
            EntityCommandBuffer buffer = m_endSimulationEcbSystem.CreateCommandBuffer();
            buffer.AddComponent<FoundationModifiedComponent>(m_group.CurrentZoneEntity);
        }

        private void OnFoundationModified(Rect a)
        {
            EntityCommandBuffer buffer = m_endSimulationEcbSystem.CreateCommandBuffer();
            // Same deferred flagging as for construction, and the modified rectangle is not used.
            buffer.AddComponent<FoundationModifiedComponent>(m_group.CurrentZoneEntity);
        }

        #endregion ------------------------------------------------------

        #region INTERNAL METHODS -------------------------------------------------------------------------------------

        private void UpdateAdjacentTiles(ConnectionGraph graph, DynamicBuffer<MapTerrainData> terrainDataArray, int currentFoundationIndex, int2 gridPos, bool isFoundationRemoved)
        {
            MapSettingsComponent mapSettings = m_group.MapSettings;
            for (int i = 0; i < m_adjacentPositions.Length; i++)
            {
                // Example: gridPos (4,8), GridSize (4,4), offset right gives (8,8).
                var adjacentGridPos = new int2(
                    x: gridPos.x + (m_adjacentPositions[i].x * mapSettings.GridSize.x),
                    y: gridPos.y + (m_adjacentPositions[i].y * mapSettings.GridSize.y));

                // Neighbours outside the map get no edge change.
                if (adjacentGridPos.x < 0  || adjacentGridPos.y < 0 || adjacentGridPos.x >= mapSettings.MapSize.x
                    || adjacentGridPos.y >= mapSettings.MapSize.y)
                {
                    continue;
                }

                // The foundation index names the graph node; the tile index below reads the
                // terrain buffer.
                int adjacentFoundationIndex = GridUtils.GridToFoundationInstanceIndex(
                    adjacentGridPos, mapSettings.MapSize, mapSettings.GridSize);

                int oneDTileIndex = GridUtils.GridToIndex(adjacentGridPos, mapSettings.MapSize);
                bool isFoundation = terrainDataArray[oneDTileIndex].FoundationType != FoundationType.None;
                // On removal, edges to every in-bounds neighbour are removed, foundation or not.
                // Otherwise, an edge is added only when the neighbour tile holds a foundation.
                if(isFoundationRemoved)
                    graph.RemoveEdge(currentFoundationIndex, adjacentFoundationIndex);
                else if(!isFoundationRemoved && isFoundation)
                    graph.AddEdge(currentFoundationIndex, adjacentFoundationIndex);
            }
        }
        #endregion ------------------------------------------------
    }
}
