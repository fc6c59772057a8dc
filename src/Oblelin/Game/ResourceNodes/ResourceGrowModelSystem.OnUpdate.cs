/*
 * Updates two queries in turn on the main thread without the job system: the grow-stage query
 * first, then the stump-stage query. Each pass completes pending jobs. A static delegate field is
 * then given the query and the job's address, and the job walks the query's chunks one by one,
 * running its lambda over each chunk's entities.
 */
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;

namespace Oblelin.Game.ResourceNodes
{
	public partial class ResourceGrowModelSystem
	{
		protected override unsafe void OnUpdate()
		{
			using (m_growStageMarker.Auto())
			{
				var job = new GrowStageModelJob();
				job.ScheduleTimeInitialize(this);
				CompleteDependency();
				// The job is passed by address; RunWithoutJobSystem below turns that address back
				// into a reference to this local job.
				GrowStageModelJob.s_RunWithoutJobSystemDelegateFieldNoBurst(m_growStageQuery, UnsafeUtility.AddressOf(ref job));
			}
			using (m_stumpStageMarker.Auto())
			{
				var job = new StumpStageModelJob();
				job.ScheduleTimeInitialize(this);
				CompleteDependency();
				StumpStageModelJob.s_RunWithoutJobSystemDelegateFieldNoBurst(m_stumpStageQuery, UnsafeUtility.AddressOf(ref job));
			}
		}

		private partial struct GrowStageModelJob
		{
			public void Execute(ArchetypeChunk chunk, int chunkIndex, int firstEntityIndex)
			{
				var runtimes = _lambdaParameterValueProviders.PrepareToExecuteOnEntitiesInMethod(ref chunk, chunkIndex, firstEntityIndex);
				IterateEntities(ref chunk, ref runtimes);
			}

			public static unsafe void RunWithoutJobSystem(EntityQuery query, void* jobPtr)
			{
				ref var job = ref UnsafeUtility.AsRef<GrowStageModelJob>(jobPtr);
				using (var chunks = query.CreateArchetypeChunkArray(Allocator.TempJob))
				{
					// Index of the chunk's first entity across the whole query; with chunks of 4
					// and 2 entities, the second chunk starts at 4.
					int firstEntityIndex = 0;
					for (int chunkIndex = 0; chunkIndex < chunks.Length; chunkIndex++)
					{
						job.Execute(chunks[chunkIndex], chunkIndex, firstEntityIndex);
						firstEntityIndex += chunks[chunkIndex].Count;
					}
				}
			}
		}

		private partial struct StumpStageModelJob
		{
			public void Execute(ArchetypeChunk chunk, int chunkIndex, int firstEntityIndex)
			{
				var runtimes = _lambdaParameterValueProviders.PrepareToExecuteOnEntitiesInMethod(ref chunk, chunkIndex, firstEntityIndex);
				IterateEntities(ref chunk, ref runtimes);
			}

			public static unsafe void RunWithoutJobSystem(EntityQuery query, void* jobPtr)
			{
				// Same chunk walk as the grow-stage job, with its own job type.
				ref var job = ref UnsafeUtility.AsRef<StumpStageModelJob>(jobPtr);
				using (var chunks = query.CreateArchetypeChunkArray(Allocator.TempJob))
				{
					int firstEntityIndex = 0;
					for (int chunkIndex = 0; chunkIndex < chunks.Length; chunkIndex++)
					{
						job.Execute(chunks[chunkIndex], chunkIndex, firstEntityIndex);
						firstEntityIndex += chunks[chunkIndex].Count;
					}
				}
			}
		}
	}
}
