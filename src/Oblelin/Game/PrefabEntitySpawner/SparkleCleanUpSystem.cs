/*
 * For every sparkle entity tagged with SparkleCleanUpComponent, removes it from SparklesSystem's
 * record for its zone at once and queues its destruction on an end-of-simulation command buffer,
 * so the entity persists until that buffer plays back.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Unity.Entities;

namespace Oblelin.Game.PrefabEntitySpawner
{
	public class SparkleCleanUpSystem : MainThreadSystemBase
	{
		private SparklesSystem m_sparklesSystem;
		
		protected override void OnCreate()
		{
			base.OnCreate();
			m_sparklesSystem = World.GetOrCreateSystem<SparklesSystem>();
		}

		protected override void OnUpdate()
		{
			EntityCommandBuffer ecb = m_endSimulationEcbSystem.CreateCommandBuffer();
			Entities
			.WithAll<SparkleComponent, SparkleCleanUpComponent, ZoneComponent>()
			.WithStructuralChanges()
			.ForEach((Entity entity, in ZoneComponent zoneComponent) =>
			{
				m_sparklesSystem.RemoveSparkle(zoneComponent.Zone, entity);
				ecb.DestroyEntity(entity);
			}).Run();
		}
	}
}
