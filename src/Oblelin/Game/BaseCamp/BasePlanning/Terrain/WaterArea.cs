/*
 * Sets every tile under the area's collider to Water terrain, leaving buildability and foundation
 * type as they were.
 */
using UnityEngine;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;

namespace Oblelin.Game.BaseCamp.BasePlanning.Terrain
{
    public class WaterArea : TileArea
    {
        protected override MapTerrainData UpdateTile(MapTerrainData data)
        {
            data.TerrainType = TerrainType.Water;
            return data;
        }
    }
}
