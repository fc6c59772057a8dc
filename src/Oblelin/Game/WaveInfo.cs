/*
 * Serializable settings for one enemy wave. They cover which enemies to spawn and how many, the
 * pause between spawns, the wait before the first spawn, the wave's length, and whether the wave
 * ends once all enemies are killed. EnemySpawnerLogic reads the enemies, the delay and the
 * countdown.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.Serialization;

using Oblelin.Game.AI;

namespace Oblelin.Game
{
    [System.Serializable]
    public class WaveInfo
    {
        [SerializeField, FormerlySerializedAs("m_enemies")]
        private EnemyInfo[] m_enemies = System.Array.Empty<EnemyInfo>();

        [SerializeField]
        private float m_spawnDelay = 2f;

        [SerializeField]
        private float m_waveDuration = 60;

        [SerializeField]
        private float m_waveCountdown;

        [SerializeField]
        private bool m_endWhenAllEnemiesAreKilled;

        public EnemyInfo[] Enemies => m_enemies;

        public float SpawnDelay => m_spawnDelay;

        public float WaveDuration => m_waveDuration;

        public bool EndWhenAllEnemiesAreKilled => m_endWhenAllEnemiesAreKilled;

        public float WaveCountdown => m_waveCountdown;

        [System.Serializable]
        public struct EnemyInfo
        {
            public int Amount;
            public AICharacterEntityConfig Config;
            public AICharacterClass Class;
        }
        /// <summary>
        /// True when spawning every enemy at the fixed delay would outlast the wave. For example,
        /// amounts of 10 and 25 with a delay of 2 take 70 seconds, which is more than 60.
        /// </summary>
        private bool IsDurationInvalid() => m_enemies.Sum(tuple => tuple.Amount) * m_spawnDelay > m_waveDuration;
    }
}
