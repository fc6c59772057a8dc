// Stand-in for Unity.Entities.EntityCommandBufferSystem and the standard ones: play back the command buffers made from them.
using System;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Jobs;

namespace Unity.Entities
{
    public abstract class EntityCommandBufferSystem : SystemBase
    {
        readonly List<EntityCommandBuffer> m_Pending = new List<EntityCommandBuffer>();

        public EntityCommandBuffer CreateCommandBuffer()
        {
            var buffer = new EntityCommandBuffer(Allocator.TempJob);
            m_Pending.Add(buffer);
            return buffer;
        }

        /// <summary>
        /// The handle is ignored, so nothing waits for the producer job, whereas Unity completes
        /// the registered job before this system plays back its buffers.
        /// </summary>
        public void AddJobHandleForProducer(JobHandle producerJob)
        {
        }

        protected override void OnUpdate()
        {
            var buffers = m_Pending.ToArray();
            m_Pending.Clear();
            Exception first = null;
            foreach (var buffer in buffers)
            {
                try
                {
                    buffer.Playback(EntityManager);
                }
                catch (Exception exception)
                {
                    first ??= exception;
                }
                buffer.Dispose();
            }
            if (first != null)
            {
                throw first;
            }
        }

        protected override void OnDestroy()
        {
            foreach (var buffer in m_Pending)
            {
                buffer.Dispose();
            }
            m_Pending.Clear();
        }
    }

    [UpdateInGroup(typeof(InitializationSystemGroup), OrderFirst = true)]
    public class BeginInitializationEntityCommandBufferSystem : EntityCommandBufferSystem
    {
    }

    [UpdateInGroup(typeof(SimulationSystemGroup), OrderFirst = true)]
    public class BeginSimulationEntityCommandBufferSystem : EntityCommandBufferSystem
    {
    }

    [UpdateInGroup(typeof(SimulationSystemGroup), OrderLast = true)]
    public class EndSimulationEntityCommandBufferSystem : EntityCommandBufferSystem
    {
    }
}
