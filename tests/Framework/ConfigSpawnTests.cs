/*
 * Tests for building entities from configs, indexing configs in the object database, reading
 * config ids, matching filters and finding placed objects by id. The spawn test sets up a
 * FrameworkScope with a world, the config scene's UI and a loaded zone, then gives a config a
 * registered addressable prefab. It tags the config's entity with a zone, a position and a spawn
 * request before running frames. The database test makes its own storage and database from configs
 * that Named gives fixed ids. Scope-based tests leave cleanup to FrameworkScope.Dispose, which
 * runs the registered undo steps last-first.
 */
using System;
using System.Collections.Generic;
using Engine.GeneralECS.Runtime.Common;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;
using Object = UnityEngine.Object;

namespace Oblelin.Tests.Framework
{
    public class ConfigSpawnTests
    {
        /// <summary>
        /// An entity made from a prefab config in the current zone gets its prefab instance, once,
        /// in the zone's container.
        /// </summary>
        [Fact]
        public void AConfigsEntitySpawnsItsPrefabOnceInTheCurrentZone()
        {
            using var scope = new FrameworkScope();
            scope.World();
            scope.UI();
            Zone zone = scope.Config<Zone>("Bare");
            // Pump runs frames until the zone's load task completes, failing after 30 seconds, so
            // the zone exists before anything is spawned into it.
            FrameworkScope.Pump(FrameworkScope.ZoneManager().LoadZone(zone));
            Addressables.Register("Test/Crate", PlayerHost.NewPrefab("Crate"));
            var config = scope.Config<PrefabEntityConfig>("Crate");
            // The private prefab field is pointed at the addressable key registered just above.
            TestGame.Set(config, "m_prefab", new AssetReference("Test/Crate"));
            // Each ENTITY_SPAWNED payload is an entity and its instance, in dispatch order; a
            // single entry proves the prefab was spawned once.
            List<(Entity, GameObject)> spawned = scope.Record(SpawnSystemEvents.ENTITY_SPAWNED);

            Entity entity = config.CreateEntity();
            ECS.AddShared(entity, new ZoneComponent { Zone = zone.Id });
            ECS.Add(entity, new LocalToWorld { m_Position = new Unity.Mathematics.float3(3, 0, 5) });
            ECS.Add<SpawnComponent>(entity);
            TestGame.RunFrames(3);

            // The entity made from the config is the one a lookup by that config returns.
            Assert.Equal(entity, ECS.GetSingletonByConfig(config));
            GameObject instance = Assert.Single(spawned).Item2;
            Assert.Same(instance, ECS.EntityManager.GetComponentObject<UnityInstanceComponent>(entity).Instance);
            Assert.Equal(new Vector3(3, 0, 5), instance.transform.position);
            // The instance is parented under a container named after the zone.
            Assert.Equal(zone.name, instance.transform.parent.name);
            Assert.True(ECS.Has<SpawnedComponent>(entity));
        }

        [Fact]
        public void TheDatabaseIndexesEnabledObjectsAndTheLastOfADuplicateId()
        {
            TestGame.Start();
            // Two zones share one id; the third gets an id whose database state is disabled.
            ConfigId shared = ConfigId.CreateNew(), disabled = ConfigId.CreateNew();
            Zone first = Named<Zone>(shared), last = Named<Zone>(shared), off = Named<Zone>(disabled);
            var storage = ScriptableObject.CreateInstance<UnityObjectsStorage>();
            storage.Objects.AddRange(new DatabaseObject[] { first, last, off });
            var database = ScriptableObject.CreateInstance<ObjectDatabase>();
            TestGame.Set(database, "m_storage", storage);
            TestGame.Set(database, "m_objectStates", new Dictionary<ConfigId, DatabaseObjectState> { { disabled, new DatabaseObjectState { IsEnabled = false } } });

            // Awake and enable build the index from the storage and the states.
            ScriptRunner.AwakeAndEnable(database);

            // The later of the two duplicates wins, and the clash is logged.
            Assert.Same(last, database.GetObject(shared));
            Assert.Contains($"Database object with id '{shared}' already exists", TestGame.Log);
            Assert.Null(database.GetObject(disabled));
            // A typed lookup finds nothing when the object under that id is a Zone, not an
            // EntityConfig.
            Assert.Null(database.GetObject<EntityConfig>(shared));
            // The first duplicate is replaced and the disabled zone is left out, so only the last
            // one is listed.
            Assert.Equal(new[] { last }, database.GetObjects());
        }

        [Fact]
        public void AConfigIdReadsBackFromItsText()
        {
            var guid = Guid.NewGuid();
            ConfigId id = guid.ToConfigId();

            Assert.Equal(guid.ToString(), id.ToString());
            Assert.Equal(id, guid.ToString().ToConfigId());
            // An id rebuilt from its low and high halves hashes the same as the original.
            Assert.Equal(id.GetHashCode(), ConfigId.Create(id.m_low, id.m_high).GetHashCode());
            Assert.Throws<FormatException>(() => "not an id".ToConfigId());
        }

        /// <summary>
        /// A filter is found again by its call site, whatever predicate the call makes this time.
        /// </summary>
        [Fact]
        public void AFilterIsFoundAgainByItsCallSiteWithANewPredicate()
        {
            var id = new FilterId("Caller.cs", 12);
            static FilterData<Zone> Filter(FilterId site, string name) => new FilterData<Zone> { Id = site, Predicate = zone => zone.name == name };
            // Each call makes a new predicate delegate, so the set can only find the filter if
            // equality and hashing rest on the FilterId.
            var filters = new HashSet<FilterData<Zone>> { Filter(id, "Zone") };

            Assert.Contains(Filter(id, "Zone"), filters);
        }

        /// <summary>
        /// An id whose placed object lacks the component asked for finds none, as an id with no
        /// object finds none.
        /// </summary>
        [Fact]
        public void AnIdsObjectWithoutTheComponentAskedForFindsNone()
        {
            using var scope = new FrameworkScope();
            UniqueId id = UniqueId.CreateNew();
            var placed = new GameObject("Placed");
            // Adding the component while the object is inactive holds back its Awake and OnEnable
            // until activation, so Value is already set when it registers.
            placed.SetActive(false);
            placed.AddComponent<ReferenceMonoComponent>().Value = id;
            placed.SetActive(true);
            scope.Undo(() => Object.Destroy(placed));

            // Every GameObject has a Transform, so this succeeds; there is no BoxCollider, so the
            // next lookup fails and sets its out value to null.
            Assert.True(id.TryGetMonoComponent(out Transform _));
            Assert.False(id.TryGetMonoComponent(out BoxCollider collider));
            Assert.Null(collider);
        }

        /// <summary>
        /// Makes an unnamed config whose private id is set by reflection, so several configs can
        /// share one id.
        /// </summary>
        private static T Named<T>(ConfigId id) where T : DatabaseObject
        {
            var config = ScriptableObject.CreateInstance<T>();
            TestGame.Set(config, "m_id", id);
            return config;
        }
    }
}
