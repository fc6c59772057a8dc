/*
 * Runs one lambda over the system's query on the main thread, one entity at a time, with
 * structural changes allowed. OnUpdate builds a context holding the system and the caller's
 * command buffer. The runner then snapshots the matching entities and invokes the lambda on each
 * one that still matches.
 */
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;

namespace Oblelin.Game.Production
{
    public partial class ProductionAddonInitSystem
    {
        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            var displayClass = new __RunChangeScope1__ { hostInstance = this, ecb = ecb };
            using (m_profilerMarker.Auto())
            {
                var job = new __RunChangeScope1__Ref();
                job.ScheduleTimeInitialize(this, ref displayClass);
                // Pending jobs are finished first, because the run below reads and changes
                // entities on the main thread.
                CompleteDependency();
                job.RunWithStructuralChange(m_entityQuery);
                job.WriteToDisplayClass(ref displayClass);
            }
        }

        private partial struct __RunChangeScope1__Ref
        {
            /// <summary>
            /// Takes the matching entities first, then runs the lambda on each one that still
            /// matches the query when its turn comes.
            /// </summary>
            public unsafe void RunWithStructuralChange(EntityQuery query)
            {
                var runtimes = _lambdaParameterValueProviders.PrepareToExecuteWithStructuralChanges(hostInstance, query);
                _runtimes = &runtimes;
                var mask = query.GetEntityQueryMask();
                using (var entities = query.ToEntityArray(Allocator.TempJob))
                {
                    for (int i = 0; i < entities.Length; i++)
                    {
                        // An earlier call may have changed this entity so it no longer fits the
                        // query; it is then skipped.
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
