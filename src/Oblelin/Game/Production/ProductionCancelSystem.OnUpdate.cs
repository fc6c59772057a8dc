/*
 * Runs one lambda over the system's query on the main thread with structural changes allowed.
 * Entities are snapshotted first, and each one is handed to the lambda only if it still matches.
 */
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;

namespace Oblelin.Game.Production
{
    public partial class ProductionCancelSystem
    {
        protected override void OnUpdate()
        {
            using (m_profilerMarker.Auto())
            {
                var job = new __RunChangeScope1__Ref();
                job.ScheduleTimeInitialize(this);
                // Completes the system's pending jobs before the main-thread run touches entity
                // data.
                CompleteDependency();
                job.RunWithStructuralChange(m_entityQuery);
            }
        }

        private partial struct __RunChangeScope1__Ref
        {
            /// <summary>
            /// Takes the matching entities first, then runs the lambda on each one that still
            /// matches the query when its turn comes, since the lambda destroys entities.
            /// </summary>
            public unsafe void RunWithStructuralChange(EntityQuery query)
            {
                var runtimes = _lambdaParameterValueProviders.PrepareToExecuteWithStructuralChanges(hostInstance, query);
                // The runtimes pointer refers to a local, so it is valid only during this call.
                _runtimes = &runtimes;
                var mask = query.GetEntityQueryMask();
                // The using block disposes the TempJob snapshot once every entity has been
                // visited.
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
