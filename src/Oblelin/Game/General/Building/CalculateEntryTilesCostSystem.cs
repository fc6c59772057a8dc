/*
 * Each frame that a zone is active, reprices every entity's calculated entry-tile rectangle. It
 * runs after CalculateEntryTilesSystem, so the rectangles are this frame's. It takes map settings
 * and terrain data from the active zone entity and writes a fresh cost dictionary into
 * EntryTilesCostComponent, which CalculateTotalCostSystem reads.
 */
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.BasePlanning;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Item;
using JacksonDunstan.NativeCollections;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.General.Building
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(CalculateEntryTilesSystem))]
    public class CalculateEntryTilesCostSystem : SystemBase
    {
        protected override void OnUpdate()
        {
            if (!m_zoneProvider.HasActiveZone)
                return;

            MapSettingsComponent mapSettings = m_zoneProvider.ActiveZoneEntity.Get<MapSettingsComponent>();
            DynamicBuffer<MapTerrainData> mapTerrainData = m_zoneProvider.ActiveZoneEntity.GetDynamicBuffer<MapTerrainData>();

            // The cost component is a managed object holding a dictionary, so this lambda runs on
            // the main thread without Burst.
            Entities
                .WithoutBurst()
                .ForEach((EntryTilesCostComponent entryTilesCostComponent, in CalculatedEntryTilesComponent calculatedEntryTilesComponent) =>
            {
                RectInt foundation = calculatedEntryTilesComponent.Value;
                // A zero width means there are no entry tiles, and the earlier cost is left in
                // place rather than cleared.
                if (foundation.width == 0)
                {
                    return;
                }

                // Clearing first means the dictionary holds only the cost of the current
                // rectangle.
                entryTilesCostComponent.Value.Clear();
                BasePlanningUtils.GetFoundationConstructionTotalCost(entryTilesCostComponent.Value, FoundationType.Normal, TerrainType.Any,
                    calculatedEntryTilesComponent.Value, mapSettings, mapTerrainData, false);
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
