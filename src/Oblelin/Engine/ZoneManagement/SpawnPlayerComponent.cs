/*
 * Zone component, marked ZoneRequiredComponent, that stores named player spawn positions with
 * orientations and a default index into that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.ZoneManagement
{
    [Serializable]
    [ZoneRequiredComponent]
    public class SpawnPlayerComponent : IZoneComponent
    {
        [Serializable]
        public struct SpawnPosition
        {
            public string Name;
            public Vector3 Position;
            public float Orientation;
        }

        [SerializeField]
        private List<SpawnPosition> m_spawnPositions = new List<SpawnPosition>();
        /// <summary>
        /// Private and without SerializeField, so Unity does not save it and it is 0 after every
        /// load.
        /// </summary>
        private int m_default = 0;

        public int Default => m_default;
        public int Count => m_spawnPositions.Count;
        public SpawnPosition this[int index] 
        {
            get { return m_spawnPositions[index]; }
            set { m_spawnPositions[index] = value; }
        }

        public void Add(string name, Vector3 position, float orientation)
        {
            m_spawnPositions.Add(new SpawnPosition
            {
                Name = name,
                Position = position,
                Orientation = orientation
            });
        }

        /// <summary>
        /// Keeps the default pointing at the same spawn. Removing an earlier entry shifts it down,
        /// so a default of 3 becomes 2 after removing index 1. Removing the default itself resets
        /// it to 0.
        /// </summary>
        public void Remove(int index)
        {
            if (m_default == index) 
            { 
                m_default = 0; 
            }
            else if (m_default > index) 
            { 
                --m_default; 
            }
            m_spawnPositions.RemoveAt(index);
        }

        /// <summary>
        /// The index is stored without a range check.
        /// </summary>
        public void SetDefault(int index)
        {
            m_default = index;
        }
    }
}
