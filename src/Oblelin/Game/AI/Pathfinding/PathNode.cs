using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.AI.Pathfinding
{
    /// <summary>
    /// One grid tile in the A* search: its costs, whether it can be walked, the building on it, and
    /// the index it was reached from (-1 when not reached).
    /// </summary>
    public struct PathNode
    {
        public int2 pos;
        public int index;

        public int gCost;
        public int hCost;
        public int fCost;

        public bool isWalkable;
        public Entity occupiedBy;

        public int cameFromIndex;

        public void CalculateFCost()
        {
            fCost = gCost + hCost;
        }
    }
}
