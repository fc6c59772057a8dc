/*
 * Completes finished productions on the main thread: OnUpdate prepares CompleteProductionJob from
 * the system, waits for pending jobs, then runs the job's lambda on each entity of
 * finishedProductionQuery, with structural changes allowed.
 */
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;

namespace Oblelin.Game.Production
{
    public partial class ProductionCompleteSystem
    {
        protected override void OnUpdate()
        {
            using (__OnUpdate_LambdaJob0_profilerMarker.Auto())
            {
                var job = new CompleteProductionJob();
                job.ScheduleTimeInitialize(this);
                // Pending jobs are finished first, since the lambda changes entity structure while
                // they could still be using the same components.
                CompleteDependency();
                job.RunWithStructuralChange(finishedProductionQuery);
            }
        }

        unsafe private partial struct CompleteProductionJob
        {
            /// <summary>
            /// Takes the matching entities first, then runs the lambda on each one that still
            /// matches the query when its turn comes, since the lambda swaps its tags.
            /// </summary>
            public void RunWithStructuralChange(EntityQuery query)
            {
                var runtimes = _lambdaParameterValueProviders.PrepareToExecuteWithStructuralChanges(hostInstance, query);
                // _runtimes points at this local, so it stays valid only until this method
                // returns.
                _runtimes = &runtimes;
                var mask = query.GetEntityQueryMask();
                // A copied entity array is walked rather than the chunks, because structural
                // changes move entities between chunks.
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
