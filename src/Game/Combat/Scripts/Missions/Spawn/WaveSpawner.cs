/*
 * Spawns enemies in a set number of waves, with the first wave spawned on activation. Further
 * waves come from a timer coroutine, from a delay after the last spawned enemy dies, or from both.
 * Each Spawn call counts as one wave. The delayed path restarts the timer so that it counts from
 * that spawn. When a defend target is set, each spawned creature is switched to a destroy-target
 * AI aimed at it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using Oblelin.Game.AI;
using Game.Combat.Missions;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Game.Combat.Scripts.Missions.Spawn
{
    public class WaveSpawner : BaseEnemySpawner
    {
        [Reference(typeof(Transform))]
        [SerializeField] private UniqueId m_defendTarget;
        /// <summary>
        /// With a negative value, the death-triggered path spawns without limit, the timed loop
        /// never runs, and IsComplete only needs no living spawned enemies.
        /// </summary>
        [SerializeField] private int m_waves;
        private int m_spawnedWaves;

        [SerializeField] private bool m_respawnByTime;
        [SerializeField] private bool m_respawnOnLastDead = true;
        [SerializeField] private float m_delayBeforeSpawnFromLastDeath = 3.0f;
        [SerializeField] private float m_timeForRespawn = 10.0f;

        /// <summary>
        /// If m_spawnedEntities is null, ?.Count == 0 is false, so the spawner does not report
        /// complete.
        /// </summary>
        public override bool IsComplete => m_waves <= m_spawnedWaves && m_spawnedEntities?.Count == 0;

        private Coroutine m_spawnCoroutine;
        private Coroutine m_delayCoroutine;

        public override void Activate(Action<Entity, GameObject> onSpawn = null)
        {
            base.Activate(onSpawn);
            Spawn(onSpawn);
            if (m_respawnByTime)
            {
                // Example: with 3 waves and a 10 s respawn time, waves spawn at 0, 10 and 20 s,
                // and then the loop ends.
                m_spawnCoroutine = StartCoroutine(SpawnCoroutine());
            }
        }

        /// <summary>
        /// The wave count is checked before each wait, so no timed wave spawns once m_waves
        /// waves have spawned.
        /// </summary>
        IEnumerator SpawnCoroutine()
        {
            while (m_waves > m_spawnedWaves)
            {
                yield return new WaitForSeconds(m_timeForRespawn);
                Spawn(m_onSpawnCallback);
            }

            m_spawnCoroutine = null;
        }

        protected override void Spawn(Action<Entity, GameObject> onSpawn = null)
        {
            base.Spawn(onSpawn);
            m_spawnedWaves++;
        }

        protected override void OnEnemySpawn((Entity, GameObject) e)
        {
            base.OnEnemySpawn(e);
            // The creature component is taken from the spawned object; a target that cannot be
            // resolved to a Transform leaves the creature's AI unchanged.
            if (m_defendTarget != UniqueId.Empty && m_defendTarget.TryGetMonoComponent(out Transform t))
            {
                CreatureCharacterLogic creature = e.Item2.GetComponent<CreatureCharacterLogic>();
                creature.BehaviorManager.SetAIType(BehaviorAIType.DestroyTarget);
                creature.BehaviorManager.SetVariable("HQ", (SharedTransform)t);
            }
        }

        protected override void OnEnemyDeath(BaseDamageable damagable)
        {
            base.OnEnemyDeath(damagable);
            // Only the death that empties the living list starts a delayed wave, and only while
            // waves remain.
            if (m_respawnOnLastDead && m_spawnedEntities.Count == 0)
            {
                if (m_waves < 0 || m_waves > m_spawnedWaves)
                {
                    m_delayCoroutine = StartCoroutine(DelaySpawn());
                }
            }
        }

        IEnumerator DelaySpawn()
        {
            yield return new WaitForSeconds(m_delayBeforeSpawnFromLastDeath);
            // A timed wave may have spawned during the wait; then this one is no longer due.
            if (m_spawnedEntities.Count == 0 && (m_waves < 0 || m_waves > m_spawnedWaves))
            {
                Spawn(m_onSpawnCallback);
            }

            // Restarting the timer here makes the next timed wave come m_timeForRespawn after this
            // delayed spawn, not on the old schedule.
            if (m_spawnCoroutine != null)
            {
                StopCoroutine(m_spawnCoroutine);
                m_spawnCoroutine = null;
            }

            if (m_respawnByTime && m_waves > m_spawnedWaves)
            {
                m_spawnCoroutine = StartCoroutine(SpawnCoroutine());
            }

            m_delayCoroutine = null;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (m_spawnCoroutine != null)
            {
                StopCoroutine(m_spawnCoroutine);
            }

            if (m_delayCoroutine != null)
            {
                StopCoroutine(m_delayCoroutine);
            }
        }
    }
}
