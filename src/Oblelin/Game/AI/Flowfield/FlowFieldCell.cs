using Unity.Mathematics;

namespace Oblelin.Game.AI.Flowfield
{
    /// <summary>
    /// One flow field cell: its terrain cost, the integrated cost to the goal, the step toward the
    /// cheapest neighbour, and whether the goal is in straight line of sight.
    /// </summary>
    public struct FlowFieldCell
    {
        public byte Cost;
        public ushort BestCost;
        public int2 Direction;
        public bool Los;
        public bool IsObstacle;
    }
}
