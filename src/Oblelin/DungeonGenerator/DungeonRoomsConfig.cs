/*
 * An asset that sorts room entries into five pools: combat, corridor, exit, dead-end and start
 * rooms. Each property returns the asset's own list object, so callers share the list rather than
 * getting a copy.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.DungeonGenerator
{
    /// <summary>
    /// Adds a Create menu entry under Oblelin that makes a new asset named DungeonRooms.
    /// </summary>
    [CreateAssetMenu(fileName = "DungeonRooms", menuName = "Oblelin/DungeonRoomsConfig", order = 0)]
    public class DungeonRoomsConfig : ScriptableObject
    {
        /// <summary>
        /// Loads data stored under the field name m_rooms into this list.
        /// </summary>
        [FormerlySerializedAs("m_rooms")]
        [SerializeField]
        private System.Collections.Generic.List<DungeonRoomData> m_combatRooms;
        [SerializeField]
        private System.Collections.Generic.List<DungeonRoomData> m_corridorRooms;
        [SerializeField]
        private System.Collections.Generic.List<DungeonRoomData> m_exitRooms;
        [SerializeField]
        private System.Collections.Generic.List<DungeonRoomData> m_deadEndRooms;
        [SerializeField]
        private System.Collections.Generic.List<DungeonRoomData> m_startRooms;

        public System.Collections.Generic.List<DungeonRoomData> CombatRooms => m_combatRooms;
        public System.Collections.Generic.List<DungeonRoomData> CorridorRooms => m_corridorRooms;
        public System.Collections.Generic.List<DungeonRoomData> ExitRooms => m_exitRooms;
        public System.Collections.Generic.List<DungeonRoomData> DeadEndRooms => m_deadEndRooms;
        public System.Collections.Generic.List<DungeonRoomData> StartRooms => m_startRooms;
    }
}
