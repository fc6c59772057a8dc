/*
 * Shared component carrying a collection of spawn points; two components are equal only when they
 * hold the very same collection instance, and a null collection hashes to 0.
 */
using System;
using System.Collections.Generic;
using Unity.Entities;

namespace Oblelin.Game.PrefabEntitySpawner
{
    public struct RequestSpawnSparklesComponent : ISharedComponentData, IEquatable<RequestSpawnSparklesComponent>
    {
        public IReadOnlyCollection<PrefabEntitySpawnPoint> SpawnPoints;

        public bool Equals(RequestSpawnSparklesComponent other)
        {
            return ReferenceEquals(SpawnPoints, other.SpawnPoints);
        }

        public override int GetHashCode()
        {
            return SpawnPoints?.GetHashCode() ?? 0;
        }
    }
}
