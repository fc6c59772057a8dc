/*
 * ECS system that keeps one quad tree of resource entities for each zone, keyed by the zone's
 * ConfigId. It runs in the current-zone group after ResourceMarkZoneToSpawnSystem. Spawn requests
 * create entities from ResourceNodeConfig assets and insert them at their spawn positions. Objects
 * created in a zone receive zone and transform components and are inserted as well. Other code
 * reads or edits a zone's tree through the public methods, and every tree is disposed when the
 * system is destroyed.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Transform;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Localization.Zone;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.ResourceNodes
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(ResourceMarkZoneToSpawnSystem))]
    public partial class ResourceSystem : SystemBase
    {
        #region Public Properties & Fields
        #endregion
        #region Private Properties & Fields

        /// <summary>
        /// Used as the per-node item limit of every tree built here, and also as the smallest
        /// capacity a tree is given.
        /// </summary>
        private const int MAX_RESOURCES_PER_TREE_NODE = 100;

        // This is used to give some headroom so that items added over frames don't skyrocket the memory used
        private const int TREE_CAPACITY_MULTIPLIER = 3;
        
        // This is just the min value that will be set to the capacity
        private const int MIN_TREE_CAPACITY = MAX_RESOURCES_PER_TREE_NODE;
        
        /// <summary>
        /// A dictionary used to keep the mapping between a zone and a quad tree. We keep a tree for each zone so we can query the zone that we are currently in. 
        /// If we just use one tree and store the zone inside the tree then we would need to change the search algorithm to check the zone. This way the zone don't matter 
        /// because we have one tree/zone.
        /// </summary>
        private readonly Dictionary<ConfigId, QuadTree<Entity>> m_zoneToTree = new Dictionary<ConfigId, QuadTree<Entity>>();
        #endregion

        #region Public Methods

        /// <summary>
        /// Indexes the dictionary directly, so a zone with no registered tree throws
        /// KeyNotFoundException. TryGetResources is the form that does not throw.
        /// </summary>
        public QuadTree<Entity> GetResources(ConfigId zoneId)
        {
            return m_zoneToTree[zoneId];
        }

        public bool TryGetResources(ConfigId zoneId, out QuadTree<Entity> tree)
        {
            return m_zoneToTree.TryGetValue(zoneId, out tree);
        }
        
        public void AddResource(ConfigId zoneId, Entity entity, Vector3 position)
        {
            // Like GetResources, this throws if the zone has no tree yet. AddResource and
            // RemoveResource never create one.
            QuadTree<Entity> tree = m_zoneToTree[zoneId];
            tree.AddItem(position, entity);
        }
        
        public void RemoveResource(ConfigId zoneId, Entity entity)
        {
            QuadTree<Entity> tree = m_zoneToTree[zoneId];
            tree.RemoveItem(entity);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the entity from the config found in ObjectDatabase, then attaches its position
        /// and zone. It does not insert into any tree, so callers add the returned entity
        /// themselves.
        /// </summary>
        private Entity Spawn(Vector3 position, ConfigId configId, ConfigId zone)
        {
            ResourceNodeConfig data = ObjectDatabase.Instance.GetObject<ResourceNodeConfig>(configId);

            Entity entity = data.CreateEntity();
            
            EntityManager.AddComponentData(entity, new InitResourceNodeComponent
            {
                Position = position
            });
            
            EntityManager.AddSharedComponentData(entity, new ZoneComponent()
            {
                Zone = zone,
            });

            return entity;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Each tree is disposed before the dictionary is cleared, so no tree outlives the
            // system.
            foreach (KeyValuePair<ConfigId, QuadTree<Entity>> pair in m_zoneToTree)
            {
                pair.Value.Dispose();
            }

            m_zoneToTree.Clear();
        }

        #endregion
        
        #region OnUpdate

        private void RegisterZoneTree(Entity entity, in ZoneComponent zoneComponent, in MapSettingsComponent mapSettingsComponent)
        {
            // Only zones whose config has a ResourceSpawnerComponent get a tree here.
            // m_zoneToTree.Add throws if that zone is already registered.
            if (ObjectDatabase.Instance.GetObject<Zone>(zoneComponent.Zone).TryGetComponent<ResourceSpawnerComponent>(out var resourceSpawnerComponent))
            {
                // Capacity is three times the spawn point count, with a floor of
                // MIN_TREE_CAPACITY. For example, 20 points give max(60, 100) = 100, 50 points
                // give 150, and null SpawnPoints give 100.
                int capacity = math.max(resourceSpawnerComponent.ZoneResources.SpawnPoints == null ? 0 : resourceSpawnerComponent.ZoneResources.SpawnPoints.Count * TREE_CAPACITY_MULTIPLIER, MIN_TREE_CAPACITY);
                QuadTree<Entity> tree = new QuadTree<Entity>(float2.zero, mapSettingsComponent.MapSize, capacity, MAX_RESOURCES_PER_TREE_NODE);
                m_zoneToTree.Add(zoneComponent.Zone, tree);
            }
        }

        /// <summary>
        /// Gives an object created at runtime its zone, translation, rotation and matrix components
        /// from CreatedZoneObjectComponent, then registers it in that zone's tree.
        /// </summary>
        private void InitializeCreatedResource(Entity entity, in CreatedZoneObjectComponent createdZoneObjectComponent)
        {
            EntityManager.AddSharedComponentData(entity, new ZoneComponent()
            {
                Zone = createdZoneObjectComponent.ZoneId,
            });
            EntityManager.AddComponentData(entity, new StaticTransformComponent());
            EntityManager.AddComponentData(entity, new Translation()
            {
                Value = createdZoneObjectComponent.Position
            });
            EntityManager.AddComponentData(entity, new Rotation()
            {
                Value = createdZoneObjectComponent.Rotation
            });
            EntityManager.AddComponentData(entity, new LocalToWorld());
            
            // AddResource throws if no tree exists yet for this zone.
            AddResource(createdZoneObjectComponent.ZoneId, entity, createdZoneObjectComponent.Position);
            
            // Removing the marker component means this setup is not applied to the same entity a
            // second time.
            EntityManager.RemoveComponent<CreatedZoneObjectComponent>(entity);
        }

        private void SpawnRequestedResources(Entity entity, in ZoneComponent zoneComponent, in MapSettingsComponent mapSettingsComponent, in RequestSpawnResourcesComponent requestSpawnResourcesComponent)
        {
            // Capacity is computed before the lookup, but it only matters when a new tree has to
            // be created. An existing tree keeps the capacity it was given.
            int capacity = math.max(requestSpawnResourcesComponent.ResourceSpawnPoints.Count * TREE_CAPACITY_MULTIPLIER, MIN_TREE_CAPACITY);
            
            if (!m_zoneToTree.TryGetValue(zoneComponent.Zone, out var tree))
            {
                tree = new QuadTree<Entity>(float2.zero, mapSettingsComponent.MapSize, capacity, MAX_RESOURCES_PER_TREE_NODE);
                m_zoneToTree.Add(zoneComponent.Zone, tree);
            }
            
            foreach (ResourceSpawnPoint resourceSpawnPoint in requestSpawnResourcesComponent.ResourceSpawnPoints)
            {
                // Spawn points with no config, or whose random pick returns ConfigId.Empty, are
                // skipped, so the tree can hold fewer entities than there are points.
                if (resourceSpawnPoint.Config == null) continue;

                ConfigId configId = resourceSpawnPoint.Config.GetRandomSpawn();
                
                if (configId == ConfigId.Empty) continue;

                Entity spawned = Spawn(resourceSpawnPoint.Position, configId, zoneComponent.Zone);

                tree.AddItem(resourceSpawnPoint.Position, spawned);
            }
            
            // Replacing the request with ResourcesSpawnedComponent marks this zone entity's
            // request as handled.
            EntityManager.RemoveComponent<RequestSpawnResourcesComponent>(entity);
            EntityManager.AddComponent<ResourcesSpawnedComponent>(entity);
        }

        #endregion
    }
}
