/*
 * Spawns a batch of enemy ECS entities at the spawner's collected points and tracks them until
 * they die or are destroyed. Activate must run before Spawn: it caches the current zone's config
 * and picks the creature level, and Spawn later writes that level onto each entity along with a
 * NavMesh-snapped position. Each entity gets a one-shot listener on its own spawn event. When its
 * GameObject instance appears, OnEnemySpawn passes it to the caller's callback, configures its
 * behaviour tree and subscribes to its death. Deaths remove entities from m_spawnedEntities, and
 * DestroySpawned tears down whatever remains.
 */
using System;
using System.Collections.Generic;
using Oblelin.Game.AI;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.Building;
using Game.Character.Scripts.Level;
using Oblelin.Game.WorldMap;
using Game.Missions;
using Oblelin.DungeonGenerator;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.AI;

namespace Game.Combat.Missions
{
    public abstract class BaseEnemySpawner : BaseSpawner<EnemySpawnPointsContainer>
    {
        /// <summary>
        /// When true, creatures take the player's level clamped to the zone's range; when false,
        /// every creature uses m_creaturesLevel.
        /// </summary>
        [SerializeField] private bool m_usePlayerlevel = true;
        [SerializeField] private int m_creaturesLevel = 1;
        /// <summary>
        /// Search radius for NavMesh.SamplePosition around each spawn point; a point with no
        /// NavMesh inside this radius is used as it is.
        /// </summary>
        [SerializeField] private float m_spawnRadius = 10f;
        [SerializeField] protected EnemiesListConfig m_enemiesListConfig;
        /// <summary>
        /// When true, Spawn passes null in place of the zone's AvailableCreatures list.
        /// </summary>
        [SerializeField] private bool m_ignoreRegionCreaturesWhiteList = false;

        [Serializable]
        private class BehaviourTreeVariable
        {
            [SerializeField] private string m_name;
            [SerializeField] private float m_value;

            public string Name => m_name;
            public float Value => m_value;
        }
        
        private const string IDLE_RADIUS_AROUND_SPAWN_POINT = "IdleRadiusAroundSpawnPoint";
        private const string AGGRO_RANGE = "AggroRange";
        private const string RETURN_RADIUS = "ReturnRadius";

        [SerializeField] private BehaviorAIType m_aiType;
        /// <summary>
        /// When set, OnEnemySpawn writes every m_behaviourTreeVariables entry and m_hqTarget (as
        /// "HQ") into the tree; m_aiType is applied either way.
        /// </summary>
        [SerializeField] private bool m_overrideBehaviour;
        [SerializeField] private BehaviourTreeVariable[] m_behaviourTreeVariables;
        [SerializeField] private Transform m_hqTarget;
        
        /// <summary>
        /// Entities from the latest Spawn call that are still tracked; null until the first Spawn,
        /// and EnemySpawner relies on that to spawn only once.
        /// </summary>
        protected HashSet<Entity> m_spawnedEntities;

        /// <summary>
        /// Stored by Spawn and invoked once per instance in OnEnemySpawn.
        /// </summary>
        protected Action<Entity, GameObject> m_onSpawnCallback;

        private ZoneConfig m_zoneConfig;
        /// <summary>
        /// Level written into each entity's LevelComponent; only Activate assigns it.
        /// </summary>
        private int m_playerlevel;

        /// <summary>
        /// Caches the zone config and level that Spawn needs; onSpawn is not stored here, and
        /// derived spawners hand it to Spawn. With m_usePlayerlevel, a player at level 12 in a zone
        /// allowing 3 to 8 gives 8. Without a ZoneRegionComponent an error is logged and both
        /// fields keep their previous values.
        /// </summary>
        public virtual void Activate(Action<Entity, GameObject> onSpawn)
        {
            Zone zone = ZoneManager.Instance.CurrentZone;

            if (zone != null && zone.TryGetComponent(out ZoneRegionComponent zoneRegionComponent))
            {
                m_zoneConfig = zoneRegionComponent.ZoneConfig;

                if (m_usePlayerlevel)
                {
                    var playerEntity = GameData.Instance.PlayerEntity;
                    m_playerlevel = ECS.GetObject<BaseLevelData>(playerEntity).Level;
                    m_playerlevel = Mathf.Clamp(m_playerlevel, m_zoneConfig.MinPlayerLevel, m_zoneConfig.MaxPlayerLevel);
                }
                else
                {
                    m_playerlevel = m_creaturesLevel;
                }
            }
            else
            {
                Debug.LogError("Error activating spawner " + name + ". ZoneRegionComponent not found.");
            }
        }

        /// <summary>
        /// Parameterless entry point from BaseSpawner; it calls the virtual overload with no
        /// callback, so a subclass override of Activate(Action) is what runs.
        /// </summary>
        public override void Activate()
        {
            Activate(null);
        }
        
        /// <summary>
        /// Each derived spawner defines when its wave counts as finished.
        /// </summary>
        public abstract bool IsComplete { get; }

        /// <summary>
        /// Draws between m_minSpawned and m_maxSpawned creatures inclusive, because int
        /// Random.Range excludes its max (hence the +1): min 2 and max 4 yield 2, 3 or 4. The
        /// whitelist is passed on to the weighted list.
        /// </summary>
        protected virtual List<AICharacterEntityConfig> CollectCreaturesToSpawn(
            IEnumerable<AICharacterEntityConfig> creaturesWhiteList = null)
        {
          return m_enemiesListConfig.GetList(UnityEngine.Random.Range(m_minSpawned, m_maxSpawned + 1), creaturesWhiteList); 
        }

        protected virtual void Spawn(Action<Entity, GameObject> onSpawn = null)
        {
            // A fresh set on each call, so entities from an earlier Spawn are no longer tracked or
            // destroyed by DestroySpawned.
            m_spawnedEntities = new HashSet<Entity>();
            var creatures = CollectCreaturesToSpawn(m_ignoreRegionCreaturesWhiteList ? null : m_zoneConfig.AvailableCreatures);

            // Returns with the new, empty set in place; for EnemySpawner that makes IsComplete
            // true.
            if (creatures.Count == 0)
            {
                Debug.LogError("Empty list to spawn for " + name);
                return;
            }
            
            // Points come out in random order, and each creature takes the next one.
            RandomSequence<Vector3> spawnPoints = CollectSpawnPoints();

            m_onSpawnCallback = onSpawn;

            foreach (var characterEntityConfig in creatures)
            {
                Entity aiEntity;
                // A creature whose entity can't be built is logged and skipped, so fewer entities
                // than were drawn may spawn.
                try
                {
                    aiEntity = characterEntityConfig.CreateEntity(m_zoneConfig.CreaturesClass);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    continue;
                }

                m_spawnedEntities.Add(aiEntity);

                Vector3 position = spawnPoints.GetNext();

                // Moves the point to the nearest NavMesh position within m_spawnRadius so the
                // agent starts on walkable ground; otherwise the raw point is kept.
                if (NavMesh.SamplePosition(position, out var hit, m_spawnRadius, NavMesh.AllAreas))
                    position = hit.position;

                ECS.Add(aiEntity, new Translation {Value = position});
                ECS.Add(aiEntity, new Rotation {Value = quaternion.identity});
                // Every creature from this call shares the one level computed in Activate.
                ECS.Add(aiEntity, new LevelComponent {Level = m_playerlevel});
                
                // The listener is scoped to this entity's context, so only its own spawn event
                // reaches OnEnemySpawn, which fires later once the GameObject exists.
                EventBus.WithContext(aiEntity).AddListener<(Entity entity, GameObject instance)>(
                    SpawnSystemEvents.ENTITY_SPAWNED, OnEnemySpawn);
            }
        }

        /// <summary>
        /// Removes spawn listeners and destroys tracked entities that still exist, then empties the
        /// set without nulling it. Returns at once before the first Spawn.
        /// </summary>
        public void DestroySpawned()
        {
            if (m_spawnedEntities == null)
                return;
            
            foreach (var bufferedRequestTempEventEntity in m_spawnedEntities)
            {
                // This covers entities whose instance never arrived and whose listener is
                // therefore still registered.
                EventBus.WithContext(bufferedRequestTempEventEntity).RemoveListener<(Entity entity, GameObject instance)>(
                    SpawnSystemEvents.ENTITY_SPAWNED, OnEnemySpawn);

                // A tracked entity may already be gone from the world, hence the existence check
                // before DestroyEntity.
                if (ECS.EntityManager.Exists(bufferedRequestTempEventEntity))
                    ECS.EntityManager.DestroyEntity(bufferedRequestTempEventEntity);
            }
            
            m_spawnedEntities.Clear();
        }

        /// <summary>
        /// Destroying the spawner also destroys the entities it still tracks.
        /// </summary>
        protected virtual void OnDestroy()
        {
            DestroySpawned();
        }

        /// <summary>
        /// Runs once per entity. The caller's callback sees the instance first; then the listener
        /// is dropped, the behaviour tree is configured and the death event is subscribed.
        /// </summary>
        protected virtual void OnEnemySpawn((Entity entity, GameObject instance) e)
        {
            m_onSpawnCallback?.Invoke(e.entity, e.instance);

            EventBus.WithContext(e.entity).RemoveListener<(Entity entity, GameObject instance)>(
                SpawnSystemEvents.ENTITY_SPAWNED, OnEnemySpawn);

            // Instances without a BehaviorTreeManager skip AI setup but still get the death
            // subscription below, which expects a BaseDamageable on the instance.
            if (e.instance.TryGetComponent<BehaviorTreeManager>(out var tree))
            {
                tree.SetAIType(m_aiType);

                if (m_overrideBehaviour)
                {
                    foreach (var variable in m_behaviourTreeVariables)
                    {
                        tree.SetVariableValue(variable.Name, variable.Value);
                    }

                    tree.SetVariableValue("HQ", m_hqTarget);
                }
            }
            e.instance.GetComponent<BaseDamageable>().DeathOfEvent += OnEnemyDeath;
        }

        /// <summary>
        /// Removing the dead character's entity shrinks m_spawnedEntities; once it is empty,
        /// EnemySpawner.IsComplete becomes true.
        /// </summary>
        protected virtual void OnEnemyDeath(BaseDamageable damagable)
        {
            m_spawnedEntities.Remove(damagable.GetComponent<AICharacterLogic>().CharacterEntity);
        }
    }
}
