/*
 * Spawns one wave of enemies from this object's position over time. Spawn starts a coroutine that
 * waits out the wave countdown and then walks the wave's enemy entries in order. It launches each
 * spawn without awaiting it and pauses for SpawnDelay between spawns. Each spawned character gets
 * level and class components, and if it is an AI character it also triggers the EnemySpawned bus
 * event.
 */
using System.Collections;
using System.Threading.Tasks;

using UnityEngine;
using UnityEngine.AI;

using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI;
using Oblelin.Game.Building;

namespace Oblelin.Game
{
    public class EnemySpawnerLogic : MonoBehaviour
    {
        [SerializeField]
        private float m_spawnRadius = 2;
        [SerializeField]
        private bool m_randomPosition;
        public float SpawnRadius => m_spawnRadius;
        public bool RandomPosition => m_randomPosition;

        private const float SAMPLE_MAX_DISTANCE = 2f;

        /// <summary>
        /// Each call starts an independent coroutine, so calling it twice runs two waves side by
        /// side.
        /// </summary>
        public void Spawn(WaveInfo waveInfo, int spawnEnemyLevel) => StartCoroutine(SpawnRoutine(waveInfo, spawnEnemyLevel));

        private async Task AyncSpawn(AICharacterEntityConfig config, AICharacterClass characterClass, Vector3 position, Quaternion rotation, int level)
        {
                // Runs when CharacterUtils hands back the created character; the level and class
                // are captured from this call.
                var callback = new System.Action<global::Game.General.Scripts.Player.Base.BaseCharacterLogic>((character) =>
            {
                ECS.Add(character.CharacterEntity, new LevelComponent() { Level = level });
                ECS.Add(character.CharacterEntity, new AICharacterClassComponent() { CharacterClass = characterClass });
                if (character is AICharacterLogic logic)
                {
                    EventBus.WithContext(this).Dispatch(EnemySpawnerEvents.EnemySpawned, logic);
                }
            });
            
            await CharacterUtils.SpawnCharacter(config, new CharacterUtils.SpawnOption { Position = position, Rotation = rotation },  callback);
        }

        private IEnumerator SpawnRoutine(WaveInfo waveInfo, int spawnEnemyLevel)
        {
            yield return new WaitForSeconds(waveInfo.WaveCountdown);

            for (int waveIndex = 0; waveIndex < waveInfo.Enemies.Length; waveIndex++)
            {
                int spawnCount = waveInfo.Enemies[waveIndex].Amount;
                for (int enemyIndex = 0; enemyIndex < spawnCount; enemyIndex++)
                {
                    var spawnPos = transform.position;
                    if (m_randomPosition)
                    {
                        // With random placement, the code picks a point in a disc of radius
                        // m_spawnRadius on the XZ plane. For example, radius 2 and a unit-circle
                        // sample of (0.25, -0.5) give an offset of (0.5, 0, -1).
                        var r = Random.insideUnitCircle * m_spawnRadius;
                        spawnPos += new Vector3(r.x, 0, r.y);
                    }

                    // Snaps the random point to the nearest NavMesh position within 2 units; if
                    // none is found, the unsnapped point is used.
                    if (m_randomPosition && NavMesh.SamplePosition(spawnPos, out var hit, SAMPLE_MAX_DISTANCE, NavMesh.AllAreas))
                    {
                        spawnPos = hit.position;
                    }

                    var info = waveInfo.Enemies[waveIndex];
                    // The spawn is not awaited, so the loop keeps its SpawnDelay pacing however
                    // long loading takes; failures are passed through UnityDebugCatch.
                    _ = AyncSpawn(info.Config, info.Class, spawnPos, transform.rotation, spawnEnemyLevel).UnityDebugCatch<System.Exception>();
                    // The delay also follows the last spawn, so 3 enemies with a delay of 2 keep
                    // the routine running about 6 seconds after the countdown.
                    yield return new WaitForSeconds(waveInfo.SpawnDelay);
                }
            }
        }
    }
}
