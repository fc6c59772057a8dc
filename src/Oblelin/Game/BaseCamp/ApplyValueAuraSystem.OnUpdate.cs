/*
 * Executes the system's job chunk by chunk over its whole query without scheduling, on the calling
 * thread. The command buffer travels in a holder struct that receives the job's state back after
 * the last chunk.
 */
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp
{
	public partial class ApplyValueAuraSystem
	{
		protected override unsafe void OnUpdate(EntityCommandBuffer ecb)
		{
			var displayClass = new EcbDisplayClass { ecb = ecb };
			using (profilerMarker.Auto())
			{
				var job = new LambdaJob();
				job.ScheduleTimeInitialize(this, ref displayClass);
				// Outstanding jobs the system depends on are completed so the chunk data can be
				// read here directly.
				CompleteDependency();
				LambdaJob.s_RunWithoutJobSystemDelegateFieldBurst(query, UnsafeUtility.AddressOf(ref job));
				job.WriteToDisplayClass(ref displayClass);
			}
		}

		private partial struct LambdaJob
		{
			public void Execute(ArchetypeChunk chunk, int chunkIndex, int firstEntityIndex)
			{
				var runtimes = _lambdaParameterValueProviders.PrepareToExecuteOnEntitiesInMethod(ref chunk, chunkIndex, firstEntityIndex);
				IterateEntities(ref chunk, ref runtimes);
			}

			public static unsafe void RunWithoutJobSystem(EntityQuery query, void* jobPtr)
			{
				ref var job = ref UnsafeUtility.AsRef<LambdaJob>(jobPtr);
				using (var chunks = query.CreateArchetypeChunkArray(Allocator.TempJob))
				{
					int firstEntityIndex = 0;
					for (int chunkIndex = 0; chunkIndex < chunks.Length; chunkIndex++)
					{
						job.Execute(chunks[chunkIndex], chunkIndex, firstEntityIndex);
						// Offset of the next chunk's first entity: chunks holding 5 and 8 entities
						// put the third chunk's first entity at 13.
						firstEntityIndex += chunks[chunkIndex].Count;
					}
				}
			}
		}
	}
}
