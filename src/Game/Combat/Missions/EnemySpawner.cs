/*
 * Enemy spawner that spawns at most once and is complete when all of its tracked enemies are gone.
 */
using System;
using Oblelin.Game.AI;
using Oblelin.DungeonGenerator;
using Unity.Entities;
using UnityEngine;

namespace Game.Combat.Missions
{
    public class EnemySpawner : BaseEnemySpawner
    {
        /// <summary>
        /// Null before the first spawn, so a spawner that never spawned is not complete.
        /// </summary>
        public override bool IsComplete => m_spawnedEntities?.Count == 0;

        public override void Activate(Action<Entity, GameObject> onSpawn = null)
        {
            base.Activate(onSpawn);

            // Any existing set, even one emptied by DestroySpawned, blocks a second spawn;
            // activating again only refreshes the level.
            if (m_spawnedEntities != null)
                return;

            Spawn(onSpawn);
        }
    }
}
