/*
 * Places resource nodes for a zone. Spawn walks the spawn points and passes each accepted point's
 * position, plus a randomly chosen entity id, to a caller-supplied spawn delegate. SpawnResource
 * instantiates a prefab and sets a random starting growth stage on it.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.ResourceNodes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.ZoneManagement
{
    public static class ResourceSpawnHelper
    {
        /// <summary>
        /// filter and spawnMethod are invoked without null checks, so both must be supplied.
        /// </summary>
        public static void Spawn(Action<Vector3, ConfigId> spawnMethod,
            Predicate<ResourceSpawnPoint> filter, IReadOnlyCollection<ResourceSpawnPoint> resources)
        {
            // Resource nodes in level
            foreach (var resource in resources)
            {
                if (resource.Config == null || !filter.Invoke(resource))
                {
                    continue;
                }

                var entityIds = resource.Config.GetRandomSpawn();
                if (entityIds == ConfigId.Empty)
                {
                    // config did not contain a valid entity id
                    continue;
                }

                spawnMethod.Invoke(resource.Position, entityIds);
            }
        }

        public static void SpawnResource(ResourceNodeConfig config, GameObject prefab, Vector3 position, Transform parent)
        {
            var go = GameObject.Instantiate(prefab, position, Quaternion.identity, parent);
            // set resource stage
            var resourceStage = go.GetComponentInChildren<ResourceStageModelSwitcher>();
            if (resourceStage != null)
            {
                int startNodeStage = config.GetRandomGrowingStage();
                resourceStage.SetStage(startNodeStage);
            }
        }
    }
}
