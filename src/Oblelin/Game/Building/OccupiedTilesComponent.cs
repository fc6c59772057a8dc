/*
 * Component holding a rectangle of occupied tiles.
 */
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Building;

public struct OccupiedTilesComponent : IComponentData
{
    public RectInt OccupiedTiles;
}
