/*
 * Refreshes the construction cost stored in OccupiedTilesCostComponent in two passes, each frame
 * that a zone is active. The first pass prices each entity's calculated occupied rectangle as a
 * normal foundation. The second pass prices a foundation still being laid out, using the rectangle
 * and foundation type from its build state. An entity matched by both passes keeps the second
 * result, because that pass clears and refills the same dictionary.
 */
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.BasePlanning;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Item;
using Unity.Burst;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.General.Building
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(CalculateOccupiedTilesSystem))]
    public class CalculateOccupiedTilesCostSystem : SystemBase
    {
        protected override void OnUpdate()
        {
            if (!m_zoneProvider.HasActiveZone)
                return;

            MapSettingsComponent mapSettings = m_zoneProvider.ActiveZoneEntity.Get<MapSettingsComponent>();
            DynamicBuffer<MapTerrainData> mapTerrainData = m_zoneProvider.ActiveZoneEntity.GetDynamicBuffer<MapTerrainData>();

            Entities
                .WithoutBurst()
                .ForEach((OccupiedTilesCostComponent occupiedTilesCostComponent, in CalculatedOccupiedTilesComponent calculatedOccupiedTilesComponent) =>
            {
                occupiedTilesCostComponent.Value.Clear();
                BasePlanningUtils.GetFoundationConstructionTotalCost(occupiedTilesCostComponent.Value, FoundationType.Normal, TerrainType.Any,
                    calculatedOccupiedTilesComponent.Value, mapSettings, mapTerrainData, false);
            })
            .Run();
            
            // This pass runs after the first, so for entities that also carry a build state, the
            // drag rectangle's cost replaces the calculated one.
            Entities
                .WithoutBurst()
                .ForEach((OccupiedTilesCostComponent occupiedTilesCostComponent,
                    in FoundationBuildStateComponent state) =>
            {
                // ensure starting state starts the foundation at the start position, and no the end position
                int2 startPosition = math.min(state.StartPosition, state.EndPosition);
                // The two corners are sorted on each axis, so the rectangle's origin is its lowest
                // corner whichever way the drag ran.
                int2 endPosition = math.max(state.StartPosition, state.EndPosition);
                int2 size = endPosition - startPosition;
                // Adding one grid cell makes the end cell inclusive. With start (4,2), end (0,6)
                // and grid (2,2): min is (0,2), size is (4,4), and the rect is at x 0, y 2, 6 by
                // 6. Equal corners give a single cell.
                RectInt rect = new RectInt(startPosition.x, startPosition.y, size.x + mapSettings.GridSize.x, size.y + mapSettings.GridSize.y);
                
                occupiedTilesCostComponent.Value.Clear();
                BasePlanningUtils.GetFoundationConstructionTotalCost(occupiedTilesCostComponent.Value, state.FoundationType, TerrainType.Any,
                    rect, mapSettings, mapTerrainData, false);
            })
            .Run();
        }
        
        private CurrentZoneSystemGroup m_zoneProvider;
        protected override void OnCreate()
        {
            base.OnCreate();

            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }
    }
}
