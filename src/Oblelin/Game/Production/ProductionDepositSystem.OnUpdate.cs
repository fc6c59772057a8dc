/*
 * Runs one lambda over the system's query on the main thread. OnUpdate packs the system and the
 * caller's command buffer into a context. The runner then snapshots the matching entities and
 * calls the lambda on each one that still matches, with structural changes allowed.
 */
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;

namespace Oblelin.Game.Production
{
    public partial class ProductionDepositSystem
    {
        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            var displayClass = new LambdaDisplayClass { ecb_team = this, ecb = ecb };
            using (lambdaProfilerMarker.Auto())
            {
                var job = new LambdaJob();
                job.ScheduleTimeInitialize(this, ref displayClass);
                // Pending jobs must finish before the main-thread run reads and changes entity
                // data.
                CompleteDependency();
                job.RunWithStructuralChange(lambdaQuery);
                job.WriteToDisplayClass(ref displayClass);
            }
        }

        partial struct LambdaJob
        {
            /// <summary>
            /// Takes the matching entities first, then runs the lambda on each one that still
            /// matches the query when its turn comes, since the lambda removes the request.
            /// </summary>
            public unsafe void RunWithStructuralChange(EntityQuery query)
            {
                // The system is passed in through the field named ecb_team, which OnUpdate set to
                // this.
                var runtimes = _lambdaParameterValueProviders.PrepareToExecuteWithStructuralChanges(ecb_team, query);
                _runtimes = &runtimes;
                var mask = query.GetEntityQueryMask();
                using (var entities = query.ToEntityArray(Allocator.TempJob))
                {
                    for (int i = 0; i < entities.Length; i++)
                    {
                        // A lambda call may make a later entity stop matching; such an entity is
                        // skipped.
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
