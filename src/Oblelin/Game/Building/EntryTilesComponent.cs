/*
 * Entry tile rectangle kept as system state, so it outlives entity destruction until removed.
 */
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Building;

public struct EntryTilesComponent : ISystemStateComponentData
{
    public RectInt EntryRect;
}
