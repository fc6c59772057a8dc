/*
 * Runs one lambda over the system's query on the main thread with structural changes allowed.
 * OnUpdate wraps the system and the caller's command buffer in a context. The runner then calls
 * the lambda for each snapshotted entity that still matches.
 */
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;

namespace Oblelin.Game.Production
{
    public partial class ProductionProgressSystem
    {
        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            var displayClass = new Lambdaj_0_Context { __this = this, ecb = ecb };
            using (_lambdaJob0ProfilerMarker.Auto())
            {
                var job = new Lambdaj_0_JobData();
                job.ScheduleTimeInitialize(this, ref displayClass);
                // The system's pending jobs are completed so the main-thread run can safely change
                // entities.
                CompleteDependency();
                job.RunWithStructuralChange(_lambdaJob0Query);
                job.WriteToDisplayClass(ref displayClass);
            }
        }

        private partial struct Lambdaj_0_JobData
        {
            /// <summary>
            /// Takes the matching entities first, then runs the lambda on each one that still
            /// matches the query when its turn comes, since creating output changes entities.
            /// </summary>
            public unsafe void RunWithStructuralChange(EntityQuery query)
            {
                var runtimes = _lambdaParameterValueProviders.PrepareToExecuteWithStructuralChanges(__this, query);
                _runtimes = &runtimes;
                var mask = query.GetEntityQueryMask();
                // The entity list is taken before any lambda call, so entities created during the
                // loop are not visited.
                using (var entities = query.ToEntityArray(Allocator.TempJob))
                {
                    for (int i = 0; i < entities.Length; i++)
                    {
                        // Entities moved out of the query by earlier calls are skipped.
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
