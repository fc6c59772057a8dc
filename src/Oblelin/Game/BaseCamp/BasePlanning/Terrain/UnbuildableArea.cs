/*
 * Marks every tile under the area's collider as not buildable, leaving its other fields unchanged.
 */
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Terrain
{
    public class UnbuildableArea : TileArea
    {
        protected override MapTerrainData UpdateTile(MapTerrainData data)
        {
            data.IsBuildable = false;
            return data;
        }
    }
}
