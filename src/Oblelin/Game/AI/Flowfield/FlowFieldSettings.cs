/*
 * Serializable flow-field grid setup: cell size, grid and sector sizes, terrain layer mask and
 * world origin.
 */
using System;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.AI.Flowfield
{
    [Serializable]
    public struct FlowFieldSettings
    {
        public float CellSize;
        public int2 GridSize;
        public LayerMask TerrainMask;
        public Vector3 WorldOrigin;
        public int2 SectorSize;
    }
}
