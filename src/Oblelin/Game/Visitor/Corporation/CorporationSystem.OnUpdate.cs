using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;

namespace Oblelin.Game.Visitor.Corporation
{
    public partial class CorporationSystem
    {
        protected override void OnUpdate()
        {
            using (onUpdateMarker.Auto())
            {
                var job = new GainExperienceLambdaJob();
                job.ScheduleTimeInitialize(this);
                CompleteDependency();
                job.RunWithStructuralChange(addExperienceQuery);
            }
        }

        private partial struct GainExperienceLambdaJob
        {
            /// <summary>
            /// Takes the matching entities first, then runs the lambda on each one that still
            /// matches the query when its turn comes, since the lambda removes the request.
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
