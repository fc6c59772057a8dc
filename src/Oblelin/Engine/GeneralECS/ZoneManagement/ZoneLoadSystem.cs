/*
 * Keeps one ECS entity per zone id and does its work in handlers for SpawnEntityZoneSystem's load
 * and unload events, not in per-frame updates. On load it marks the zone entity as current,
 * creating it if the id is unknown. It then gives the spawn and foundation systems new containers,
 * initializes zone entities that are not set up from their config, and queues spawn-on-load
 * entities. On unload it moves the zone to previous and releases the zone-tagged Unity instances.
 * RegisterZones and CreateZone fill the id-to-entity map that both handlers read.
 */
using Unity.Entities;
using Unity.Jobs;
using UnityEngine;

namespace Oblelin.Engine.GeneralECS.ZoneManagement
{
    using Oblelin.Engine.ZoneManagement;
    using Oblelin.Engine.GeneralECS.Common;
    using System.Collections.Generic;
    using Unity.Collections;
    using global::Engine.GeneralECS.Runtime.Common;
    using Oblelin.Engine.Serialization;

    using Oblelin.Engine.Database;
    using Oblelin.Game.BaseCamp.BasePlanning.Foundation;


    public class ZoneLoadSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Maps a zone id to its zone entity. Dictionary.Add throws on a duplicate id, so the same
        /// zone must not go through both RegisterZones and CreateZone.
        /// </summary>
        private Dictionary<ConfigId, Entity> m_activeZones = new();

        protected override void OnCreate()
        {
            base.OnCreate();
            // The events are reached through the type, so the matching removal in OnDestroy stops
            // them from calling back into a destroyed system.
            SpawnEntityZoneSystem.Loaded += OnZoneLoaded;
            SpawnEntityZoneSystem.Unloaded += OnZoneUnloaded;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SpawnEntityZoneSystem.Loaded -= OnZoneLoaded;
            SpawnEntityZoneSystem.Unloaded -= OnZoneUnloaded;
        }


        /// <summary>
        /// Left empty on purpose, because every change happens inside the zone event handlers.
        /// </summary>
        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
        }

        /// <summary>
        /// The passes below do not filter by the zone, so every zone-tagged entity not yet instanced
        /// or spawning is processed, not just the loaded zone's.
        /// </summary>
        void OnZoneLoaded(Zone zone)
        {
            // The loaded zone's entity becomes the current zone, and the spawned objects and the
            // foundation models get fresh containers (the previous zone's are destroyed with what is
            // left in them).
            EntityManager.AddComponent<CurrentZoneComponent>(m_activeZones.TryGetValue(zone.Id, out Entity zoneEntity) ? zoneEntity : CreateZone(zone));
            World.GetExistingSystem<SpawnSystem>().SetContainer(new GameObject(zone.name));
            World.GetExistingSystem<FoundationInstanceSystem>().SetContainer(new GameObject(zone.name));

            Entities
            .WithAll<ZoneComponent, ConfigComponent>()
            .WithNone<UnityInstanceComponent, SpawnComponent>()
            .ForEach((Entity entity, in ConfigComponent configComponent) =>
            {
                // An entity with neither an instance nor a spawn marker counts as not yet set up,
                // and its config object initializes it.
                configComponent.Value.InitializeZoneEntity(entity);

            }).WithStructuralChanges().Run();

            Entities
            .WithAll<NeedSpawnOnLoadComponent, ZoneComponent>()
            .WithNone<UnityInstanceComponent, SpawnComponent>()
            .ForEach((Entity entity) =>
            {
                // The WithNone filter keeps entities that are already spawning or instanced from
                // being queued a second time.
                EntityManager.AddComponent<SpawnComponent>(entity);

            }).WithStructuralChanges().Run();
        }

        void OnZoneUnloaded(Zone zone)
        {
            if (m_activeZones.TryGetValue(zone.Id, out Entity zoneEntity))
            {
                // An unknown zone skips the marker swap, but its instances are still released by
                // the pass below.
                EntityManager.RemoveComponent<CurrentZoneComponent>(zoneEntity);
                EntityManager.AddComponent<PrevZoneComponent>(zoneEntity);
            }

            Entities
            .WithAll<ZoneComponent, UnityInstanceComponent, AssetReferenceComponent>()
            .ForEach((
                Entity entity,
                UnityInstanceComponent prefabInstance,
                in AssetReferenceComponent assetReference) =>
            {
                // Like the load passes, this one is not filtered by zone. The instance is released
                // before UnityInstanceComponent is removed, because the handle is read from that
                // component.
                assetReference.Reference.ReleaseInstance(prefabInstance.Instance);
                EntityManager.RemoveComponent<UnityInstanceComponent>(entity);
                EntityManager.RemoveComponent<UnityEngine.Transform>(entity);
            }).WithStructuralChanges().Run();
        }

        public void RegisterZones(in NativeArray<Entity> zones)
        {
            foreach(var zone in zones)
            {
                // Entries are keyed by the shared ZoneComponent's id, and an id that is already
                // present throws here.
                m_activeZones.Add(ECS.GetShared<ZoneComponent>(zone).Zone, zone);
            }
        }

        public Entity CreateZone(Zone zone)
        {
            // The zone is registered in the map so that a later load of the same id reuses this
            // entity instead of creating another.
            var entity =  EntityManager.CreateEntity();
            EntityManager.AddComponent<SaveEntityComponent>(entity);
            EntityManager.AddComponent<ZoneEntityComponent>(entity);
            EntityManager.AddSharedComponentData(entity, new ZoneComponent() { Zone = zone.Id });
            m_activeZones.Add(zone.Id, entity);
            return entity;
        }
    }
}
