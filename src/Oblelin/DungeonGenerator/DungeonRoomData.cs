/*
 * One entry in a room pool: the room prefab, a frequency limited to 0–100 in the Inspector with a
 * default of 1, and a unique flag.
 */
using System;
using UnityEngine;

namespace Oblelin.DungeonGenerator
{
    [Serializable]
    public class DungeonRoomData
    {
        [Range(0, 100)]
        [SerializeField]
        private int m_frequency = 1;
        [SerializeField]
        private DungeonRoom m_room;
        [SerializeField]
        private bool m_unique;

        public DungeonRoom Room => m_room;
        public int Frequency => m_frequency;
        public bool Unique => m_unique;
    }
}
