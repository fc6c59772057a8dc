/*
 * Configures one enemy wave: which enemies to spawn and how many of each, the delay between
 * spawns, and the wave duration. It also sets the countdown before spawning, an optional target
 * and wander zone for enemies to attack, and two rules on whether killing every enemy ends or is
 * needed to end the wave.
 */
using Oblelin.Engine;
using System;
using System.Linq;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    [Serializable]
    public class WaveData
    {
        [Serializable]
        public struct EnemyInfo
        {
            public int Amount;
            public AI.AICharacterEntityConfig Config;
            public AI.AICharacterClass Class;
        }

        /// <summary>
        /// Seconds between spawns; the wave duration defaults to 60 seconds.
        /// </summary>
        [SerializeField] private float m_spawnDelay = 2.0f;
        [SerializeField] private float m_waveDuration = 60.0f;
        [SerializeField][Reference(typeof(RTSCharacterRef.RTSCharacterAuth))] private UniqueId m_targetDamageable;
        [SerializeField][Reference(typeof(WanderZoneRef.WanderZoneAuth))] private UniqueId m_targetWanderZone;
        [SerializeField] private EnemyInfo[] m_enemies;
        [SerializeField] private float m_waveCountdown;
        [SerializeField] private bool m_endWhenAllEnemiesAreKilled = false;
        [SerializeField] private bool m_mustKillAllEnemies = false;

        public EnemyInfo[] Enemies => m_enemies;
        public float SpawnDelay => m_spawnDelay;
        public float WaveDuration => m_waveDuration;
        public bool EndWhenAllEnemiesAreKilled => m_endWhenAllEnemiesAreKilled;
        public bool MustKillAllEnemies => m_mustKillAllEnemies;
        public float WaveCountdown => m_waveCountdown;
        public UniqueId TargetDamageable => m_targetDamageable;
        public UniqueId TargetWanderZone => m_targetWanderZone;
        
        /// <summary>
        /// True when spawning every enemy takes longer than the wave lasts; for example, 40 enemies
        /// at a 2-second delay take 80 seconds, which exceeds 60.
        /// </summary>
        private bool IsDurationInvalid() =>
            m_enemies.Sum(tuple => tuple.Amount) * m_spawnDelay > m_waveDuration;
    }
}
