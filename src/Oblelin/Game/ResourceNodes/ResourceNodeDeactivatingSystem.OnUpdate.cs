/*
 * Runs this system's per-chunk lambda over its query on the main thread, for the resource tree of
 * the current zone only. The display class captures a read-only lookup of map terrain buffers, the
 * zone's map settings, the tree and the command buffer passed in. The job is initialized from
 * these captures, and all pending jobs are completed first. The job then runs chunk by chunk
 * through a static delegate, and its captured values are copied back into the display class
 * afterwards.
 */
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;

namespace Oblelin.Game.ResourceNodes
{
    public partial class ResourceNodeDeactivatingSystem
    {
        /// <summary>
        /// A current zone that never registered a resource tree has no nodes to block, so the
        /// requests are left to the other systems.
        /// </summary>
        protected override unsafe void OnUpdate(EntityCommandBuffer ecb)
        {
            if (!m_resourceSystem.TryGetResources(m_zoneProvider.ZoneId, out var tree))
            {
                return;
            }

            var displayClass = new LambdaDisplayClass
            {
                mapTerrainDatas = GetBufferFromEntity<MapTerrainData>(true),
                __this = this,
                mapSettings = m_zoneProvider.MapSettings,
                tree = tree,
                ecb = ecb
            };
            using (__profilerMarker0.Auto())
            {
                var job = new LambdaJob();
                job.ScheduleTimeInitialize(this, ref displayClass);
                // Scheduled jobs that may write the components read here must finish before the
                // lambda runs synchronously on the main thread.
                CompleteDependency();
                // The job is passed by address, so any change the lambda makes to its fields stays
                // in the local job for the copy-back below.
                LambdaJob.s_RunWithoutJobSystemDelegateFieldNoBurst(__RequiredComponents_0, UnsafeUtility.AddressOf(ref job));
                job.WriteToDisplayClass(ref displayClass);
            }
        }

        private unsafe partial struct LambdaJob
        {
            public void Execute(ArchetypeChunk chunk, int chunkIndex, int firstEntityIndex)
            {
                // Sets up the lambda's parameter accessors for this one chunk before its entities
                // are iterated.
                var runtimes = _lambdaParameterValueProviders.PrepareToExecuteOnEntitiesInMethod(ref chunk, chunkIndex, firstEntityIndex);
                IterateEntities(ref chunk, ref runtimes);
            }

            public static void RunWithoutJobSystem(EntityQuery query, void* jobPtr)
            {
                ref var job = ref UnsafeUtility.AsRef<LambdaJob>(jobPtr);
                // The chunk array is disposed when the using block ends, after every chunk has
                // been visited.
                using (var chunks = query.CreateArchetypeChunkArray(Allocator.TempJob))
                {
                    int firstEntityIndex = 0;
                    for (int chunkIndex = 0; chunkIndex < chunks.Length; chunkIndex++)
                    {
                        job.Execute(chunks[chunkIndex], chunkIndex, firstEntityIndex);
                        // Running total of entity counts: chunks of 3 and then 5 entities get
                        // first indices 0 and 3.
                        firstEntityIndex += chunks[chunkIndex].Count;
                    }
                }
            }
        }
    }
}
