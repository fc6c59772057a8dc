/*
 * Same layout as OccupiedTilesComponent but a distinct type, so an entity can carry both at once.
 */
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Building;

public struct OldOccupiedTilesComponent : IComponentData
{
    public RectInt OccupiedTiles;
}
