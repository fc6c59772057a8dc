/*
 * Runs a per-entity action over the entities of _query on the main thread, and that action may add
 * or remove entities. OnUpdate times the work with _profilerMarker and finishes pending jobs. It
 * then hands the query to RunWithStructuralChange, which walks a copy of the entity list.
 */
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;

namespace Oblelin.Localization.Zone
{
    public partial class SpawnZoneObjectsSystem
    {
        protected override void OnUpdate()
        {
            using (_profilerMarker.Auto())
            {
                var job = new SpawnZoneObjectsSystem_StructuralChangesLambdaJob_e5944ba389704db69f599ca952b63e24();
                job.ScheduleTimeInitialize(this);
                // Jobs must finish first, because entities cannot be added or removed while jobs
                // still use component data.
                CompleteDependency();
                job.RunWithStructuralChange(_query);
            }
        }

        partial struct SpawnZoneObjectsSystem_StructuralChangesLambdaJob_e5944ba389704db69f599ca952b63e24
        {
            /// <summary>
            /// Takes the matching zone entities first, then runs the lambda on each one that still
            /// matches the query when its turn comes, since the lambda creates entities.
            /// </summary>
            public unsafe void RunWithStructuralChange(EntityQuery query)
            {
                var runtimes = _lambdaParameterValueProviders.PrepareToExecuteWithStructuralChanges(hostInstance, query);
                // Points at a local, so it is valid only during this call.
                _runtimes = &runtimes;
                var mask = query.GetEntityQueryMask();
                using (var entities = query.ToEntityArray(Allocator.TempJob))
                {
                    for (int i = 0; i < entities.Length; i++)
                    {
                        // Skips entries that an earlier call moved out of the query.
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
