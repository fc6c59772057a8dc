using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;

namespace Oblelin.Game.ResourceNodes
{
	public partial class ResourceGrowSystem
	{
		/// <summary>
		/// Both jobs record into one buffer, played back once both have run, so a stage applied
		/// today is not grown again in the same update.
		/// </summary>
		protected override void OnUpdate()
		{
			var displayClass = new LambdaDisplayClass { ecb = new EntityCommandBuffer(Allocator.TempJob) };
			using (m_growStageMarker.Auto())
			{
				var job = new GrowStageJob();
				job.ScheduleTimeInitialize(this, ref displayClass);
				CompleteDependency();
				job.RunWithStructuralChange(this, m_growStageQuery);
				job.WriteToDisplayClass(ref displayClass);
			}
			using (m_stumpStageMarker.Auto())
			{
				var job = new StumpGrowJob();
				job.ScheduleTimeInitialize(this, ref displayClass);
				CompleteDependency();
				job.RunWithStructuralChange(this, m_stumpStageQuery);
				job.WriteToDisplayClass(ref displayClass);
			}
			displayClass.ecb.Playback(EntityManager);
			displayClass.ecb.Dispose();
		}

		private partial struct GrowStageJob
		{
			/// <summary>
			/// Takes the matching entities first, then runs the lambda on each one that still
			/// matches the query when its turn comes.
			/// </summary>
			public unsafe void RunWithStructuralChange(ResourceGrowSystem componentSystem, EntityQuery query)
			{
				var runtimes = _lambdaParameterValueProviders.PrepareToExecuteWithStructuralChanges(componentSystem, query);
				_runtimes = &runtimes;
				var mask = query.GetEntityQueryMask();
				using (var entities = query.ToEntityArray(Allocator.TempJob))
				{
					for (int i = 0; i < entities.Length; i++)
					{
						if (mask.Matches(entities[i]))
						{
							_performLambdaDelegate(UnsafeUtility.AddressOf(ref this), _runtimes, entities[i]);
						}
					}
				}
			}
		}

		private partial struct StumpGrowJob
		{
			public unsafe void RunWithStructuralChange(ResourceGrowSystem componentSystem, EntityQuery query)
			{
				var runtimes = _lambdaParameterValueProviders.PrepareToExecuteWithStructuralChanges(componentSystem, query);
				_runtimes = &runtimes;
				var mask = query.GetEntityQueryMask();
				using (var entities = query.ToEntityArray(Allocator.TempJob))
				{
					for (int i = 0; i < entities.Length; i++)
					{
						if (mask.Matches(entities[i]))
						{
							_performLambdaDelegate(UnsafeUtility.AddressOf(ref this), _runtimes, entities[i]);
						}
					}
				}
			}
		}
	}
}
