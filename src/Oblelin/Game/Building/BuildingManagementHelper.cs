/*
 * Keeps per-tile entry counters in a zone terrain buffer, adding one to each tile of an entry
 * rectangle when an entry area is placed and subtracting one when it is removed, so tiles shared
 * by several entry areas carry a count rather than a flag.
 */
namespace Oblelin.Game.Building
{
    using Oblelin.Game.BaseCamp.BasePlanning;
    using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
    using Oblelin.Game.General.Building;
    using Unity.Entities;
    using Unity.Mathematics;
    using UnityEngine;

    public static class BuildingManagementHelper
    {
        
        public static void RecalculateEntryTile(RectInt entryTiles, int2 mapSize,
            DynamicBuffer<MapTerrainData> mapTerrainData,
            bool isRemoving)
        {
            for (var i = entryTiles.xMin; i < entryTiles.xMax; i++)
            {
                for (var j = entryTiles.yMin; j < entryTiles.yMax; j++)
                {
                    // Tiles are not clipped to the map, so the rectangle has to lie inside mapSize
                    // for the index to fall within the buffer.
                    var index = GridUtils.GridToIndex(new int2(i, j), mapSize);
                    var td = mapTerrainData[index];

                    
                    // Buffer elements are structs copied out, so the changed count has to be
                    // written back into the buffer afterwards.
                    var newCount = !isRemoving ?  ++ td.EntryTileCount :  -- td.EntryTileCount;
                   
                    td.EntryTileCount = newCount;
                    mapTerrainData[index] = td;
                }
            }
        }
    }
}
