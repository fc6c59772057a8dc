/*
 * A path buffer element with position and occupant, and a serializable path query result.
 */
using System;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.AI.Pathfinding
{
    public struct PathPositionData : IBufferElementData
    {
        public Unity.Mathematics.int2 position;    
        public Entity occupiedBy;
    }
    
    [Serializable]
    public struct PathResult
    {
        public Vector2Int BuildingPosition;
        public Vector2Int Destinatation;
        /// <summary>
        /// Entity handles only mean something in their own world, so this one is kept out of Unity
        /// serialization.
        /// </summary>
        [NonSerialized]
        public Entity building;
        public bool AttackBuilding;
        public bool CanReachDestination;
    }
}
