/*
 * Serializable spawn point holding a world position, the biome config that decides what spawns
 * there, and a respawn-on-next-day flag; all three can be read and replaced.
 */
using System;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Oblelin.Game.PrefabEntitySpawner
{
    [Serializable]
    public class PrefabEntitySpawnPoint
    {
        [SerializeField]
        private Vector3 m_position;
        [SerializeField] 
        private PrefabEntityBiomeConfig m_biomeConfig;
        /// <summary>
        /// Kept separately from PrefabEntityBiomeConfig.TryRespawnOnNextDay; nothing here links the
        /// two.
        /// </summary>
        [SerializeField]
        private bool m_tryRespawnOnNextDay;
        
        public Vector3 Position
        {
            get => m_position; 
            set => m_position = value;
        }

        public PrefabEntityBiomeConfig BiomeConfig
        {
            get => m_biomeConfig; 
            set => m_biomeConfig = value;
        }

        public bool TryRespawnOnNextDay
        {
            get
            {
                return m_tryRespawnOnNextDay;
            }
            set
            {
                m_tryRespawnOnNextDay = value;
            }
        }
    }
}
