/*
 * For each foundation change request that names a foundation type, finds the current zone's
 * sparkles inside the request rectangle and tags each still-existing one with
 * SparkleCleanUpComponent through an end-of-simulation command buffer, leaving removal to
 * SparkleCleanUpSystem. It runs after FoundationChangeRequestSystem in the current-zone group, and
 * only while some sparkle entity exists.
 */
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.PrefabEntitySpawner
{
	[UpdateInGroup(typeof(CurrentZoneSystemGroup))]
	[UpdateAfter(typeof(FoundationChangeRequestSystem))]
	public class FoundationSparkleDespawnSystem : MainThreadSystemBase
	{
		private CurrentZoneSystemGroup m_zoneProvider;
		private SparklesSystem m_sparklesSystem;
		/// <summary>
		/// Reused result buffer for QueryData; it is cleared after each request so hits from one
		/// rectangle don't carry into the next.
		/// </summary>
		private readonly List<Entity> m_queryEntities = new List<Entity>();

		protected override void OnCreate()
		{
			base.OnCreate();

			m_zoneProvider = World.GetOrCreateSystem<CurrentZoneSystemGroup>();
			m_sparklesSystem = World.GetOrCreateSystem<SparklesSystem>();

			RequireForUpdate(GetEntityQuery(new[]
			{
				ComponentType.ReadOnly<SparkleComponent>()
			}));
		}

		protected override void OnUpdate()
		{
			EntityCommandBuffer ecb = m_endSimulationEcbSystem.CreateCommandBuffer();
			Entities
			.WithoutBurst()
			.WithAll<FoundationChangeRequestComponent>()
			.ForEach((Entity entity, in FoundationChangeRequestComponent changeRequestComponent) =>
			{
				// A request without a foundation type builds nothing, so no sparkles are cleared.
				if (changeRequestComponent.FoundationType == FoundationType.None)
				{
					return;
				}
				
				var sparkles = m_sparklesSystem.GetSparkles(m_zoneProvider.ZoneId);
				var rect = changeRequestComponent.Rect;
				sparkles.QueryData(rect.min.ToFloat2(), rect.max.ToFloat2(), m_queryEntities);
				for (int i = 0; i < m_queryEntities.Count; i++)
				{
					var sparkleEntity = m_queryEntities[i];
					// The lookup can return entities that no longer exist; skipping them keeps the
					// buffered AddComponent valid at playback.
					if (EntityManager.Exists(sparkleEntity))
					{
						ecb.AddComponent<SparkleCleanUpComponent>(sparkleEntity);						
					}
				}
				m_queryEntities.Clear();
			}).Run();
		}
	}
}
