/*
 * Holds the settings for an "Escort" mission objective: the payload to escort, the enemy level
 * rule, and an ordered list of waypoints. Each waypoint may name a blocker obstacle, mark itself
 * as blocked by enemies, and list enemy spawn points with infinite-wave creature settings and a
 * spawn delay. Referenced scene objects are stored as UniqueId values tagged with the kind of
 * object they must point to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.Assets;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    [MissionObjectiveNode("Escort")]
    public class EscortObjectiveConfig : MissionObjectiveConfig
    {
        /// <summary>
        /// One stop on the escort route, with the optional blocker and enemy spawning that apply at
        /// that stop.
        /// </summary>
        [Serializable]
        public class Waypoint
        {
            [SerializeField][Reference(typeof(MissionWaypointRef.MissionWaypointAuth))] private UniqueId m_point;
            [SerializeField] private bool m_hasBlocker;
            [SerializeField][Reference(typeof(MissionObstacleRef.MissionObstacleAuth))] private UniqueId m_blocker;
            [SerializeField] private bool m_blockedByEnemies;
            [SerializeField][Reference(typeof(EscortEnemySpawnPointRef.EscortEnemySpawnPointAuth))] private UniqueId[] m_enemySpawnPoints;
            [SerializeField] private InfiniteWavesMissionObjectiveConfig.InfiniteCreatureSpawnSettings[] m_creatureSpawnSettings;
            [SerializeField] private float m_spawnDelay;
            
            public UniqueId Point => m_point;
            public bool HasBlocker => m_hasBlocker;
            public UniqueId Blocker => m_blocker;
            public bool BlockedByEnemies => m_blockedByEnemies;
            public UniqueId[] EnemySpawnPoints => m_enemySpawnPoints;

            public InfiniteWavesMissionObjectiveConfig.InfiniteCreatureSpawnSettings[]
                CreatureSpawnSettingsSettings => m_creatureSpawnSettings;

            /// <summary>
            /// The serialized spawn delay is exposed under the name SpawnTime.
            /// </summary>
            public float SpawnTime => m_spawnDelay;
        }
        
        [SerializeField] private bool m_usePlayerLevel = true;
        [SerializeField] private int m_creatureLevel = 1;
        [Reference(typeof(EscortPayloadRef.EscortPayloadAuth))] [SerializeField] private UniqueId m_payload;
        /// <summary>
        /// Starts as an empty array, so a new config has no waypoints rather than a null list.
        /// </summary>
        [SerializeField] private Waypoint[] m_waypoints = Array.Empty<Waypoint>();

        public bool UsePlayerLevel => m_usePlayerLevel;
        public int CreatureLevel => m_creatureLevel;
        public UniqueId Payload => m_payload;
        public Waypoint[] Waypoints => m_waypoints;

        /// <summary>
        /// The data starts with its defaults, target waypoint 0 and no distances, since nothing
        /// from the config is passed in.
        /// </summary>
        public override MissionObjectiveData CreateMissionObjectiveData()
        {
            return new EscortObjectiveData();
        }

        public override IEnumerable<AssetRef<GameObject>> Addressables => Enumerable.Empty<AssetRef<GameObject>>();
    }
}
