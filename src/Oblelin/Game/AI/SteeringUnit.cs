using Unity.Mathematics;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Data of a single unit used for steering and neighbor lookups
    /// </summary>
    public struct SteeringUnit
    {
        /// <summary>
        /// Index of the unit within the neighbor manager
        /// </summary>
        public short Index;

        /// <summary>
        /// Current velocity of the unit
        /// </summary>
        public float3 Velocity;

        /// <summary>
        /// Current world position of the unit
        /// </summary>
        public float3 Position;

        /// <summary>
        /// Radius of the unit
        /// </summary>
        public float Radius;

        /// <summary>
        /// Whether the unit acts as an obstacle
        /// </summary>
        public bool Obstacle;

        /// <summary>
        /// Whether the unit is a player
        /// </summary>
        public bool IsPlayer;

        /// <summary>
        /// Layer of the unit
        /// </summary>
        public int Layer;

        /// <summary>
        /// Whether collisions are disabled for this unit
        /// </summary>
        public bool DisableCollision;

        /// <summary>
        /// Hashes a world position into a grid cell key
        /// </summary>
        /// <param name="position">World position</param>
        /// <param name="cellSize">Size of a grid cell</param>
        /// <param name="multiplier">Hashing multiplier</param>
        /// <returns>Cell key</returns>
        public static int GetPositionHash(float3 position, int cellSize, int multiplier)
        {
            // Ignores y. With cellSize 10, multiplier 1000 and position (25, 0, -3): floor(2.5)=2,
            // floor(-0.3)=-1, so the key is 2 + 1000 * -1 = -998. Cells share a key once an x cell
            // index reaches the multiplier, e.g. x cell 1000 with z cell 0 equals x cell 0 with z
            // cell 1.
            return (int)(math.floor(position.x / cellSize) + multiplier * math.floor(position.z / cellSize));
        }
    }
}
