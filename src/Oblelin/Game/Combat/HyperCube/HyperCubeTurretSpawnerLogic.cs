/*
 * Spawns waves of turrets and reports when a wave starts, when it finishes spawning and when it is
 * cleared. Setup must run before SpawnTurrets, because spawning reads the sound config and the
 * orbits need the cube prototype. SpawnTurrets picks a slot group and starts one orbit coroutine
 * per slot. Each orbit carries a pooled cube and passes this spawner on to it, while turrets are
 * placed through SpawnSingleTurret. Spawned turrets are tracked in m_turrets. Their deaths reach
 * OnTurretDeath, which raises OnTurretsCleared when the list empties outside the spawning window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube
{
    public class HyperCubeTurretSpawnerLogic : MonoBehaviour
    {
        /// <summary>
        /// Unity does not serialize nested lists directly, so each slot list is wrapped in this
        /// struct; one group is the set of turret positions for one wave.
        /// </summary>
        [System.Serializable]
        private struct TransformGroup
        {
            [SerializeField]
            private List<Transform> m_transforms;
            public Transform this[int index]
            {
                get => m_transforms[index];
                set => m_transforms[index] = value;
            }
            public int Count => m_transforms.Count;
        }

        [SerializeField]
        private List<TransformGroup> m_turretGroups;
        /// <summary>
        /// Most back-to-back picks of one group before SpawnTurrets forces a different one.
        /// </summary>
        private const int MAX_TURRET_GROUP_REPEATS = 2;

        [SerializeField]
        private Game.Combat.HyperCube.HyperCubeTurretLogic m_turretPrototype;
        [SerializeField]
        private global::Game.General.Scripts.Player.Base.BaseCharacterLogic m_owner;

        [SerializeField]
        private Game.Combat.HyperCube.HyperCubeTurretCubeOrbitLogic[] m_turretCubeOrbits;
        [SerializeField]
        private Game.Combat.HyperCube.HyperCubeTurretCubeLogic m_turretCubePrototype;

        private HyperCubeConfig m_config;
        private GameObject m_coreDamagableObj;

        private List<HyperCubeTurretLogic> m_turrets = new List<HyperCubeTurretLogic>();
        /// <summary>
        /// For each group, how many waves in a row have picked it; the other groups are zeroed on
        /// each pick.
        /// </summary>
        private List<int> m_turretGroupUseCount;
        private bool m_hasSpawnedEver = false;
        private int m_waveTurretSpawnedNum;
        private int m_waveTurretTotalNum;
        /// <summary>
        /// True from a wave's first spawned turret until its last, blocking OnTurretsCleared while
        /// the wave is still arriving.
        /// </summary>
        private bool m_lockTurretsCleared;
        public event Action OnTurretsCleared;
        public event Action OnTurretsSpawn;
        public event Action OnTurretsSpawnFinished;

        private void Awake()
        {
            m_turretGroupUseCount = Enumerable.Repeat(0, m_turretGroups.Count).ToList();

            // Pre-fills both pools with one cube and one turret per orbit.
            global::Game.Combat.Scripts.Weapons_New.BehaviourPool<Game.Combat.HyperCube.HyperCubeTurretCubeLogic, Game.Combat.HyperCube.HyperCubeTurretCubePool>
                .Populate(m_turretCubePrototype, m_turretCubeOrbits.Length);
            global::Game.Combat.Scripts.Weapons_New.BehaviourPool<Game.Combat.HyperCube.HyperCubeTurretLogic, Game.Combat.HyperCube.HyperCubeTurretPool>
                .Populate(m_turretPrototype, m_turretCubeOrbits.Length);
        }

        public void ClearUseHistory()
        {
            m_hasSpawnedEver = false;
            for (int k = 0; k < m_turretGroupUseCount.Count; ++k)
            {
                m_turretGroupUseCount[k] = 0;
            }
        }

        public void Setup(HyperCubeConfig config, GameObject coreDamageableObj)
        {
            this.m_config = config;
            this.m_coreDamagableObj = coreDamageableObj;

            for (int i = 0; i < m_turretCubeOrbits.Length; i++)
            {
                m_turretCubeOrbits[i].Init(m_turretCubePrototype);
            }
        }

        public void SpawnTurrets()
        {
            int groupCount = m_turretGroups.Count;
            if (groupCount <= 0)
            {
                return;
            }

            // Pick a turret group that has not been overused
            int groupIndex = 0;
            // The first wave after Awake or ClearUseHistory always uses group 0.
            if (m_hasSpawnedEver)
            {
                groupIndex = UnityEngine.Random.Range(0, groupCount);
                // A more robust way for the game to pick up:
                // if this group has been used maximum number of times, then only pick a non-zero offset, wrap around:
                if (groupCount > 1 && m_turretGroupUseCount[groupIndex] >= MAX_TURRET_GROUP_REPEATS)
                {
                    // Adding an offset in 1..groupCount-1 modulo groupCount always lands on a
                    // different group. With 3 groups and group 1 at two uses, offset 1 or 2 gives
                    // group 2 or 0.
                    groupIndex = (groupIndex + UnityEngine.Random.Range(1, groupCount)) % groupCount;
                }
            }

            // Counts are consecutive runs: the chosen group goes up by one and every other group
            // drops to 0, so only back-to-back picks reach the cap.
            m_turretGroupUseCount[groupIndex] += 1;
            for (int k = 1; k < groupCount; ++k)
            {
                m_turretGroupUseCount[(groupIndex + k) % groupCount] = 0;
            }

            // Picking done

            // Post audio
            m_waveTurretTotalNum = m_turretGroups[groupIndex].Count;
            m_waveTurretSpawnedNum = 0;
            // An empty group reports the wave cleared at once, posts no sound and does not set
            // m_hasSpawnedEver.
            if (m_waveTurretTotalNum == 0)
            {
                OnTurretsCleared?.Invoke();
                return;
            }
            m_config.SoundConfig.TurretSkillLaunch.Post(m_coreDamagableObj);
            m_hasSpawnedEver = true;

            // SPAWNING TIME! Shuffle here but don't break the turrets' coroutines
            int[] shuffledSlotIndices = Enumerable.Range(0, m_waveTurretTotalNum).ToArray();
            global::Game.General.Scripts.RandomUtils.RandomUtils<int>.RandomShuffle(shuffledSlotIndices);
            for (int i = 0; i < m_waveTurretTotalNum; ++i)
            {
                // Orbit i gets slot shuffledSlotIndices[i], so orbits fill in order while
                // positions are randomised. The group must not hold more slots than there are
                // orbits, or the orbit index runs out of range.
                StartCoroutine(m_turretCubeOrbits[i].DelayedSetup(m_turretGroups[groupIndex][shuffledSlotIndices[i]].position));
            }
        }

        public void SpawnSingleTurret(Vector3 position, float delay)
        {
            // A zero or negative delay spawns in the same frame, without a coroutine.
            if(delay > 0)
                StartCoroutine(SpawnSingleTurretWithDelay(position, delay));
            else
            {
                SpawnSingleTurretNoDelay(position);
            }
        }

        IEnumerator SpawnSingleTurretWithDelay(Vector3 position, float delay)
        {
            yield return new WaitForSeconds(delay);
            SpawnSingleTurretNoDelay(position);
        }

        private void SpawnSingleTurretNoDelay(Vector3 position)
        {
            HyperCubeTurretLogic turret = global::Game.Combat.Scripts.Weapons_New.BehaviourPool<HyperCubeTurretLogic, HyperCubeTurretPool>
                .Get(m_turretPrototype)
                .Pop();
            turret.gameObject.SetActive(true);
            turret.transform.position = position;
            turret.Init(m_owner);
            turret.Damageable.DeathOfEvent += OnTurretDeath;
            m_turrets.Add(turret);

            m_waveTurretSpawnedNum += 1;
            // First turret of a wave: lock the cleared event and announce the spawn. In a
            // one-turret wave the next branch also runs, leaving the lock off.
            if (m_waveTurretSpawnedNum == 1)
            {
                m_lockTurretsCleared = true;
                
                OnTurretsSpawn?.Invoke();
            }
            // Equality only, so turrets spawned past m_waveTurretTotalNum do not raise
            // OnTurretsSpawnFinished again.
            if (m_waveTurretSpawnedNum == m_waveTurretTotalNum)
            {
                m_lockTurretsCleared = false;
                
                OnTurretsSpawnFinished?.Invoke();
            }
            m_config.SoundConfig.TurretSpawn.Post(turret.gameObject);
        }

        private void OnTurretDeath(Oblelin.Game.AI.BaseDamageable damageable)
        {
            damageable.DeathOfEvent -= OnTurretDeath;
            // The entry is looked up through the component on the damageable's object.
            m_turrets.Remove(damageable.GetComponent<HyperCubeTurretLogic>());
            m_config.SoundConfig.TurretSpawn.Stop(damageable.gameObject);
            m_config.SoundConfig.TurretDespawn.Post(damageable.gameObject);

            // While the lock is on, an emptied list raises nothing here; only a later death after
            // the lock lifts can raise it.
            if (m_turrets.Count == 0
            && !m_lockTurretsCleared)
            {
                OnTurretsCleared?.Invoke();
            }
        }

        public void ReleaseCubes()
        {
            for (int i = 0; i < m_turretCubeOrbits.Length; ++i)
            {
                m_turretCubeOrbits[i].ReleaseCube();
            }
        }

        public void ReleaseTurrets()
        {
            for (int i = 0; i < m_turrets.Count; ++i)
            {
                // Unity's overloaded equality also treats destroyed turrets as null, so those are
                // skipped.
                if(m_turrets[i] == null)
                    continue;
                // Unhooked first, so this path plays no despawn sound and raises no
                // OnTurretsCleared.
                m_turrets[i].GetComponent<Oblelin.Game.AI.BaseDamageable>().DeathOfEvent -= OnTurretDeath;
                m_turrets[i].Release();
            }
            m_turrets.Clear();
        }
    }
}
