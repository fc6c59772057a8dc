/*
 * Runs two passes each update, in order. The first is a lambda over the finished-production query,
 * run entity by entity with structural changes allowed. The second is a per-chunk pass over the
 * runs-per-turn query, which invokes its lambda through a static delegate field. Each pass
 * completes the system's pending jobs before it touches entities on the main thread.
 */
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;

namespace Oblelin.Game.Production
{
    public partial class ProductionCleanupSystem
    {
        protected override void OnUpdate()
        {
            // The first pass finishes its structural changes before the second builds its chunk
            // list, so the second sees the entities the first left behind.
            OnUpdate_LambdaJob0();
            OnUpdate_LambdaJob1();
        }

        private void OnUpdate_LambdaJob0()
        {
            using (__OnUpdate_LambdaJob0_profilerMarker.Auto())
            {
                var job = new DestroyFinishedProductionJob();
                job.ScheduleTimeInitialize(this);
                CompleteDependency();
                job.RunWithStructuralChange(finishedProductionQuery);
            }
        }

        private unsafe void OnUpdate_LambdaJob1()
        {
            using (__OnUpdate_LambdaJob1_profilerMarker.Auto())
            {
                var job = new ResetProductionCountJob();
                job.ScheduleTimeInitialize(this);
                CompleteDependency();
                // The delegate field is called with the query and this job's address;
                // RunWithoutJobSystem below takes the same arguments and turns the address back
                // into a reference to this job.
                ResetProductionCountJob.s_RunWithoutJobSystemDelegateFieldBurst(runsPerTurnQuery, UnsafeUtility.AddressOf(ref job));
            }
        }

        unsafe private partial struct DestroyFinishedProductionJob
        {
            /// <summary>
            /// Takes the matching entities first, then runs the lambda on each one that still
            /// matches the query when its turn comes, since the lambda destroys entities.
            /// </summary>
            public void RunWithStructuralChange(EntityQuery query)
            {
                var runtimes = _lambdaParameterValueProviders.PrepareToExecuteWithStructuralChanges(hostInstance, query);
                _runtimes = &runtimes;
                var mask = query.GetEntityQueryMask();
                using (var entities = query.ToEntityArray(Allocator.TempJob))
                {
                    for (int i = 0; i < entities.Length; i++)
                    {
                        // Skips an entity that an earlier call in this loop changed so it no
                        // longer matches.
                        if (mask.Matches(entities[i]))
                        {
                            _performLambdaDelegate(UnsafeUtility.AddressOf(ref this), _runtimes, entities[i]);
                        }
                    }
                }
            }
        }

        unsafe private partial struct ResetProductionCountJob
        {
            public void Execute(ArchetypeChunk chunk, int chunkIndex, int firstEntityIndex)
            {
                var runtimes = _lambdaParameterValueProviders.PrepareToExecuteOnEntitiesInMethod(ref chunk, chunkIndex, firstEntityIndex);
                IterateEntities(ref chunk, ref runtimes);
            }

            public static void RunWithoutJobSystem(EntityQuery query, void* jobPtr)
            {
                ref var job = ref UnsafeUtility.AsRef<ResetProductionCountJob>(jobPtr);
                using (var chunks = query.CreateArchetypeChunkArray(Allocator.TempJob))
                {
                    // Running total of entities in the chunks before this one; with chunks of 3
                    // and 5 entities, the second chunk starts at index 3.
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
