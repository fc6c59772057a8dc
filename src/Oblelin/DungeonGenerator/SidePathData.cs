/*
 * A serializable record of one branch off the main path. It holds the room the branch starts from
 * and the rooms along it, both kept exactly as passed in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.DungeonGenerator
{
    [Serializable]
    public class SidePathData
    {
        [SerializeField]
        private List<DungeonRoom> m_path;
        [SerializeField]
        private DungeonRoom m_root;

        public List<DungeonRoom> Path => m_path;
        public DungeonRoom Root => m_root;

        public SidePathData(DungeonRoom root, List<DungeonRoom> path)
        {
            m_root = root;
            m_path = path;
        }
    }
}
