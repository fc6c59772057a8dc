/*
 * Pairs one enemy-waves spawn point, by UniqueId, with the ordered waves that its spawner plays in
 * sequence.
 */
using System;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    [Serializable]
    public class WaveSpawnerSettings
    {
        [Reference(typeof(EnemyWavesSpawnerLogicRef.EnemyWavesSpawnerLogicAuth))] [SerializeField] private UniqueId m_spawnPoint;
        [SerializeField] private WaveData[] m_waveData;
        
        public UniqueId SpawnPoint => m_spawnPoint;
        public WaveData[] WaveData => m_waveData;
    }
}
