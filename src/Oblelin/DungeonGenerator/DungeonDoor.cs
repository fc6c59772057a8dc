/*
 * Marks a doorway in a room with its world-space mesh bounds and the side of the room it faces.
 * OutDirection turns that side into a unit vector pointing out of the room.
 */
using UnityEngine;

namespace Oblelin.DungeonGenerator
{
    public class DungeonDoor : MonoBehaviour
    {
        [SerializeField]
        private Bounds m_bounds;
        [SerializeField]
        private DungeonDoorSide m_side;

        private enum DungeonDoorSide
        {
            North,
            South,
            West,
            East
        }

        /// <summary>
        /// The order must match DungeonDoorSide because OutDirection indexes this array by the enum
        /// value: North gives +Z, South -Z, West -X and East +X.
        /// </summary>
        private static readonly Vector3[] m_directions =
        {
            Vector3.forward, Vector3.back, Vector3.left, Vector3.right
        };

        public Bounds Bounds => m_bounds;
        public Vector3 OutDirection => m_directions[(int)m_side];

        public void RecalculateBounds()
        {
            m_bounds = Utils.CalculateBounds(gameObject);
        }
    }
}
