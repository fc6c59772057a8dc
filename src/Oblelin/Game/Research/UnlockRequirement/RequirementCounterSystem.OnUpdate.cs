using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;

namespace Oblelin.Game.Research.UnlockRequirement
{
    public partial class RequirementCounterSystem
    {
        protected override void OnUpdate()
        {
            using (m_ProfilerMarker.Auto())
            {
                var job = new LambdaJob0Job();
                job.ScheduleTimeInitialize(this);
                CompleteDependency();
                job.RunWithStructuralChange(__query_883086095_0);
            }
        }

        private partial struct LambdaJob0Job
        {
            /// <summary>
            /// Takes the matching entities first, then runs the lambda on each one that still
            /// matches the query when its turn comes, since the lambda swaps the lock tags.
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
