/*
 * Config component that puts a building entrance on one side, given by Direction, with float size
 * and offset.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public enum Direction
    {
        Top,
        Right,
        Bottom,
        Left
    }
    
    public struct BuildingEntranceComponent : IConfigComponentData
    {
        public Direction Direction;
        public float Size;
        public float Offset;
    }
}
