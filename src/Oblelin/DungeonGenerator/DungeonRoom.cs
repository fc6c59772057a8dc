/*
 * Describes a room prefab through its mesh bounds, its child doors and a shuffled hand-out of door
 * indices. OccupyDoor gives out doors in a random order and FreeLastDoor steps back by one, so a
 * caller can try a door and undo the choice. The count properties report how many doors remain.
 * Because the class runs in edit mode, each gizmo draw recalculates the room and door bounds.
 */
using System.Linq;
using UnityEngine;


namespace Oblelin.DungeonGenerator
{
    [ExecuteInEditMode]
    public class DungeonRoom : MonoBehaviour
    {
        [SerializeField]
        private Bounds m_bounds;
        [SerializeField]
        private DungeonDoor[] m_doors;

        private int[] m_availableDoors;
        private int m_firstAvailableDoor;

        public Bounds Bounds => m_bounds;
        public DungeonDoor GetDoor(int index) => m_doors[index];
        public int AvailableDoorsCount => m_doors.Length - m_firstAvailableDoor;
        public bool HasAvailableDoor => m_firstAvailableDoor < m_doors.Length;

        void ValidateRoomObjects()
        {
            m_doors = GetComponentsInChildren<DungeonDoor>().ToArray();
        }

        /// <summary>
        /// Builds and shuffles the index list on the first call only. With 3 doors shuffled to
        /// [2,0,1], calls return 2, then 0, then 1. The index is not bounded, so check
        /// HasAvailableDoor first.
        /// </summary>
        public int OccupyDoor()
        {
            if (m_availableDoors == null)
            {
                m_availableDoors = new int[m_doors.Length];

                for (int i = 0; i < m_availableDoors.Length; i++)
                {
                    m_availableDoors[i] = i;
                }

                m_availableDoors.Shuffle();
            }

            return m_availableDoors[m_firstAvailableDoor++];
        }

        public void FreeLastDoor()
        {
            // The shuffled order is kept, so the door returned last becomes the next one that
            // OccupyDoor returns.
            m_firstAvailableDoor--;
        }

        public void Recalculate()
        {
            m_bounds = Utils.CalculateBounds(gameObject);

            foreach (DungeonDoor door in m_doors)
            {
                door.RecalculateBounds();
            }
        }

        private void OnDrawGizmos()
        {
            Recalculate();

            Gizmos.color = new Color(0, 1, 0, 0.1f);

            Gizmos.DrawWireCube(m_bounds.center, m_bounds.size);
        }
    }
}
