/*
 * Brings the HQ connection graph up to date with foundation edits in the current zone. The zone
 * entity, map settings and connection data all come from m_group. The terrain buffer is fetched
 * from the zone entity, and structural changes go through the command buffer.
 */
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.BaseCamp
{
    public partial class HQConnectionUpdaterSystem
    {
        /// <summary>
        /// Compares every foundation cell of the current zone with the foundation type the graph
        /// last saw there; only cells that gained or lost a foundation change their edges. The
        /// zone flag is then consumed and a link recheck of the buildings requested.
        /// </summary>
        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            Entity zoneEntity = m_group.CurrentZoneEntity;
            MapSettingsComponent mapSettings = m_group.MapSettings;
            HQConnectionComponent hqConnection = m_group.HQConnection;
            DynamicBuffer<MapTerrainData> terrainDataArray = EntityManager.GetBuffer<MapTerrainData>(zoneEntity);

            // Steps a whole foundation cell at a time and reads only its first tile: a map 64 wide
            // with grid width 4 visits x = 0, 4, ..., 60.
            for (int y = 0; y < mapSettings.MapSize.y; y += mapSettings.GridSize.y)
            {
                for (int x = 0; x < mapSettings.MapSize.x; x += mapSettings.GridSize.x)
                {
                    var gridPos = new int2(x, y);
                    int foundationIndex = GridUtils.GridToFoundationInstanceIndex(gridPos, mapSettings.MapSize, mapSettings.GridSize);
                    FoundationType foundationType = terrainDataArray[GridUtils.GridToIndex(gridPos, mapSettings.MapSize)].FoundationType;
                    // A cell missing from the record leaves knownType at the enum's default value.
                    hqConnection.Foundations.TryGetValue(foundationIndex, out FoundationType knownType);
                    if (foundationType == knownType)
                    {
                        continue;
                    }

                    bool isFoundationRemoved = foundationType == FoundationType.None;
                    UpdateAdjacentTiles(hqConnection.Graph, terrainDataArray, foundationIndex, gridPos, isFoundationRemoved);
                    if (isFoundationRemoved)
                    {
                        hqConnection.Foundations.Remove(foundationIndex);
                    }
                    else
                    {
                        hqConnection.Foundations[foundationIndex] = foundationType;
                    }
                }
            }

            // Both changes are recorded in the command buffer and take effect when it plays back,
            // not during this loop.
            ecb.RemoveComponent<FoundationModifiedComponent>(zoneEntity);
            ecb.AddComponent<RequestHQConnectionRebuildComponent>(zoneEntity);
        }
    }
}
