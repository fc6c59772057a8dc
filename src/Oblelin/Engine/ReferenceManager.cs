/*
 * A runtime registry that resolves a unique id to placement metadata, a live entity or a game
 * object. Init first loads metadata from every zone's reference and object lists and from all
 * ReferenceAsset objects. It then subscribes to the spawn, zone-object creation and discard events
 * that keep the three maps current. Deinit clears the maps and unsubscribes. Game objects also
 * arrive through ReferenceMonoComponent, and game object lookups fall back to
 * ObjectReferencesResolver.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Unity.Entities;
using UnityEngine;
using CreationData = System.ValueTuple<Oblelin.Engine.ZoneManagement.ZoneObject, Unity.Entities.Entity>;
using SpawnData = System.ValueTuple<Unity.Entities.Entity, UnityEngine.GameObject>;

namespace Oblelin.Engine
{
	[InitializableSingleton]
	internal class ReferenceManager : Singleton<ReferenceManager>, IInitializable
	{
		public IEnumerable<Type> Dependencies => null;

		/// <summary>
		/// Placement per id: filled from zone data and reference assets at Init, and overwritten
		/// with live transform values when a referenced entity spawns.
		/// </summary>
		private Dictionary<UniqueId, ReferencedObjectMeta> m_objectMetas = new();

		/// <summary>
		/// Entities of zone objects that have a ReferenceId. They are added on creation and removed
		/// when DiscardReferenceSystem reports the id.
		/// </summary>
		private Dictionary<UniqueId, Entity> m_entities = new();

		/// <summary>
		/// Game objects registered by ReferenceMonoComponent or by the spawn handler; the last
		/// write for an id wins.
		/// </summary>
		private Dictionary<UniqueId, GameObject> m_gameObjects = new();

		internal bool TryGet(UniqueId id, out ReferencedObjectMeta meta)
		{
			return m_objectMetas.TryGetValue(id, out meta);
		}
		
		internal bool TryGet(UniqueId id, out GameObject go)
		{
			if (m_gameObjects.TryGetValue(id, out go))
			{
				return true;
			}

			// This is the fallback for ids with no runtime entry. The implicit bool check yields
			// false when the resolver is absent or destroyed, and go stays null.
			var resolver = ObjectReferencesResolver.Instance;
			return resolver && resolver.TryGet(id, out go);
		}

		internal bool TryGet(UniqueId id, out Entity entity)
		{
			return m_entities.TryGetValue(id, out entity);
		}

		public void AddGameObject(UniqueId id, GameObject gameObject)
		{
			// A different object under an existing id is only logged and still replaces the old
			// one below. Re-adding the same object is silent.
			if (m_gameObjects.TryGetValue(id, out var existing) && gameObject != existing)
			{
				Debug.LogWarning("Two different game objects have the same unique id. " + existing.name + "/" + gameObject.name);
			}

			m_gameObjects[id] = gameObject;
		}

		internal void RemoveGameObject(UniqueId id)
		{
			m_gameObjects.Remove(id);
		}

		private void OnZoneObjectEntityCreated(CreationData args)
		{
			var (zoneObject, entity) = args;

			// Zone objects without a ReferenceId get no id component and no map entry.
			if (zoneObject.ReferenceId == UniqueId.Empty)
			{
				return;
			}

			m_entities[zoneObject.ReferenceId] = entity;

			// An id already on the entity means its config carried ReferenceConfigComponent as
			// well. The two sources are exclusive, so this throws instead of overwriting.
			if (entity.Has<UniqueIdComponent>())
			{
				throw new InvalidOperationException("Zone object has ReferenceId and entity config has ReferenceConfigComponent. There MUST be only one");
			}

			// This is the same pair ReferenceConfigComponent adds; DiscardReferenceSystem reacts
			// once the flag is gone.
			entity.Add(new UniqueIdComponent { Value = zoneObject.ReferenceId });
			entity.Add<UniqueIdDeadFlagComponent>();
		}

		private void OnEntityDestroyed((UniqueId Id, Entity Entity) tuple)
		{
			// Only the id is used; the game object and metadata entries for it stay.
			var (id, _) = tuple;
			m_entities.Remove(id);
		}

		private void OnEntitySpawned(SpawnData tuple)
		{
			var (entity, go) = tuple;
			var em = ECS.EntityManager;

			// Spawned entities without an id are ignored.
			if (em.HasComponent<UniqueIdComponent>(entity))
			{
				var currentZone = ZoneManager.Instance.CurrentZone.Id;
				var uniqueIdComponent = em.GetComponentData<UniqueIdComponent>(entity);
				var uniqueId = uniqueIdComponent.Value;
				m_gameObjects[uniqueId] = go;
				// Metadata from the live transform replaces what LoadStatics stored for this id.
				// It uses lossyScale and the zone that is current at spawn time.
				var meta = new ReferencedObjectMeta
				{
					Position = go.transform.position,
					Rotation = go.transform.rotation,
					Scale = go.transform.lossyScale,
					ZoneId = currentZone
				};
				m_objectMetas[uniqueId] = meta;
				// On an active object, AddComponent runs Awake at once while Value is still empty,
				// so Awake skips registering and the entry written above stands. Setting Value
				// afterwards lets the component's OnDestroy remove this id later.
				go.AddComponent<ReferenceMonoComponent>().Value = uniqueIdComponent.Value;
			}
		}

		private void LoadStatics()
		{
			// Zones are read in database order, each zone's reference list before its objects. For
			// a duplicated id the first entry is kept and later ones are only logged.
			var zones = ObjectDatabase.Instance.GetObjectsList<Zone>();
			foreach (var zone in zones)
			{
				if (zone.TryGetComponent<ReferencesZoneComponent>(out var zoneComponent))
				{
					foreach (var reference in zoneComponent.References)
					{
						if (m_objectMetas.TryGetValue(reference.Key, out var existingMeta))
						{
							var existingZone = ObjectDatabase.Instance.GetObject<Zone>(existingMeta.ZoneId);
							Debug.LogError($"Reference with the same id already exists. ID: '{reference.Key}'. Zone1: '{zone.name}' Zone2: '{existingZone.name}'");
						}
						else
						{
							m_objectMetas.Add(reference.Key, reference.Value);
						}
					}
				}

				if (zone.TryGetComponent<ZoneObjectsComponent>(out var objectsComponent))
				{
					foreach (var zoneObject in objectsComponent.Objects)
					{
						// Objects without a ReferenceId are skipped. The others get metadata from
						// their placed position and rotation, with unit scale.
						if (zoneObject.ReferenceId == UniqueId.Empty)
						{
							continue;
						}

						if (m_objectMetas.TryGetValue(zoneObject.ReferenceId, out var existingMeta))
						{
							Debug.LogError("Left: " + zone.Id + ";" + zoneObject.Config.name + ";" + zoneObject.Position + "   Right: " + existingMeta.ZoneId + ";" + existingMeta.Position);
						}
						else
						{
							m_objectMetas.Add(zoneObject.ReferenceId, new ReferencedObjectMeta
							{
								Position = zoneObject.Position,
								Rotation = zoneObject.Rotation,
								Scale = Vector3.one,
								ZoneId = zone.Id
							});
						}
					}
				}
			}
			var references = ObjectDatabase.Instance.GetObjectsList<ReferenceAsset>();
			foreach (var referenceAsset in references)
			{
				m_objectMetas.Add(referenceAsset.Value, referenceAsset.Meta);
			}
		}

		public Task Init()
		{
			// Statics load before subscribing, so a later spawn event overwrites the loaded
			// metadata rather than the reverse.
			LoadStatics();
			EventBus.AddListener<SpawnData>(SpawnSystemEvents.ENTITY_SPAWNED, OnEntitySpawned);
			EventBus.AddListener<CreationData>(ZoneObjectsSpawnSystemEvents.ENTITY_CREATED, OnZoneObjectEntityCreated);
			// The cast fixes the delegate type for the method group, which the other two calls do
			// through explicit type arguments.
			EventBus.AddListener(DiscardReferenceSystemEvents.ENTITY_DESTROYED, (Action<(UniqueId, Entity)>)OnEntityDestroyed);
			return Task.CompletedTask;
		}

		public Task Deinit()
		{
			// Clearing the maps as well as unsubscribing lets a later Init rebuild everything from
			// nothing.
			m_objectMetas.Clear();
			m_entities.Clear();
			m_gameObjects.Clear();
			EventBus.RemoveListener<SpawnData>(SpawnSystemEvents.ENTITY_SPAWNED, OnEntitySpawned);
			EventBus.RemoveListener<CreationData>(ZoneObjectsSpawnSystemEvents.ENTITY_CREATED, OnZoneObjectEntityCreated);
			EventBus.RemoveListener<(UniqueId Id, Entity Entity)>(DiscardReferenceSystemEvents.ENTITY_DESTROYED, OnEntityDestroyed);
			return Task.CompletedTask;
		}
	}
}
