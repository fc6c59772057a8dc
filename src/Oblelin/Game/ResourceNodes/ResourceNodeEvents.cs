/*
 * Event-bus keys for resource nodes. One carries the entity whose collection finished, one carries
 * spawner data for resources to create, and one carries the config ids of resources to destroy.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Unity.Entities;

namespace Oblelin.Game.ResourceNodes
{
    public class ResourceNodeEvents
    {
        public static readonly EventBusEvent<Entity> COLLECTION_COMPLETE = new EventBusEvent<Entity>();
        public static readonly EventBusEvent<IReadOnlyCollection<ResourceSpawnerData>> CREATE_RESOURCES =
            new EventBusEvent<IReadOnlyCollection<ResourceSpawnerData>>();
        public static readonly EventBusEvent<List<ConfigId>> DESTROY_RESOURCES = new EventBusEvent<List<ConfigId>>();
    }
}
