/*
 * A shared ECS component that carries a collection of resource spawn points. Equality compares the
 * collection by reference, so entities share a value only when they point to the same collection
 * instance.
 */
using System;
using System.Collections.Generic;
using Unity.Entities;

namespace Oblelin.Game.ResourceNodes
{
    public struct RequestSpawnResourcesComponent : ISharedComponentData, IEquatable<RequestSpawnResourcesComponent>
    {
        public IReadOnlyCollection<ResourceSpawnPoint> ResourceSpawnPoints;

        public bool Equals(RequestSpawnResourcesComponent other) =>
            ReferenceEquals(ResourceSpawnPoints, other.ResourceSpawnPoints);

        public override int GetHashCode() =>
            ResourceSpawnPoints == null ? 0 : ResourceSpawnPoints.GetHashCode();
    }
}
