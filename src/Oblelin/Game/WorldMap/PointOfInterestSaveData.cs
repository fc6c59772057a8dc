/*
 * Serialized state of one point of interest: position, config, id, lifetime, creation turn,
 * mission data, and hovered, shown and visited flags.
 */
using System;
using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Game.WorldMap
{
    [Serializable]
    public struct PointOfInterestSaveData
    {
        public Vector2 Position;
        public ConfigId ConfigId;
        public int Id;
        public int Lifetime;
        public int CreatedTurn;
        public IMissionData MissionData;
        public bool WasHovered;
        public bool WasShown;
        public bool IsVisited;
    }
}
