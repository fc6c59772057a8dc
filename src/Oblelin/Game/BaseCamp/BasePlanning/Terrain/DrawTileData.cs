using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Terrain;

/// <summary>
/// One tile classified by BasePlanningRenderer.DrawFoundation before it is drawn.
/// </summary>
public struct DrawTileData
{
    public int2 Position;
    public Quaternion Rotation;
    public bool IsSelfEntryTile;
    public bool IsEntryTile;
    public bool BlockedByBuilding;
    public bool BlockedByResource;
}
