/*
 * Stores a generated dungeon on a scene object as two serialized lists: the rooms of the main path
 * in order, and the side paths that branch off it.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Oblelin.DungeonGenerator
{
    public class Dungeon : MonoBehaviour
    {
        [SerializeField]
        private List<DungeonRoom> m_mainPath;
        [SerializeField]
        private List<SidePathData> m_sidePaths;

        public List<DungeonRoom> MainPath { get => m_mainPath; set => m_mainPath = value; }
        public List<SidePathData> SidePaths { get => m_sidePaths; set => m_sidePaths = value; }

        /// <summary>
        /// Keeps the caller's lists by reference and replaces any earlier ones.
        /// </summary>
        public void Init(List<DungeonRoom> mainPath, List<SidePathData> sidePaths)
        {
            m_mainPath = mainPath;
            m_sidePaths = sidePaths;
        }
    }
}
