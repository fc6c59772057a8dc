/*
 * Runs in the current zone's system group. Each entity that still has EntryTilesComponent but no
 * BuildingComponent gets the entry tile count decremented on every map tile under its entry
 * rectangle. The component is then queued for removal so those tiles are decremented once.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Unity.Burst;
using Unity.Entities;

namespace Game.General.Scripts.Building
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public class EntryTilesClearSystem : SystemBase
    {
        private CurrentZoneSystemGroup m_zoneProvider;

        protected override void OnCreate()
        {
            base.OnCreate();
            m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
        }

        protected override void OnUpdate()
        {
            var mapSettings = EntityManager.GetComponentData<MapSettingsComponent>(m_zoneProvider.CurrentZoneEntity);
            var mapTerrainData = EntityManager.GetBuffer<MapTerrainData>(m_zoneProvider.CurrentZoneEntity);
            var ecb = OblelinCommandBufferUtility.GetBeginSimEcb(this);

            Entities.WithNone<BuildingComponent>().ForEach((Entity entity, in EntryTilesComponent entryTilesComponent) =>
            {
                var rect = entryTilesComponent.EntryRect;
                // Bounds are half-open: a rect at (2,3) with size 2x1 touches tiles (2,3) and
                // (3,3).
                for (int x = rect.xMin; x < rect.xMax; x++)
                {
                    for (int y = rect.yMin; y < rect.yMax; y++)
                    {
                        var index = GridUtils.GridToIndex(new Unity.Mathematics.int2(x, y), mapSettings.MapSize);
                        var terrainData = mapTerrainData[index];
                        terrainData.EntryTileCount--;
                        mapTerrainData[index] = terrainData;
                    }
                }
                
                // Removal goes through the begin-simulation buffer, so it lands at that buffer's
                // next playback rather than inside this loop.
                ecb.RemoveComponent<EntryTilesComponent>(entity);
            }).Run();
        }
    }
}
