/*
 * Starts one pooled sub-processor for each configured branch and ticks them all on each Run. It
 * finishes through Complete once every branch has been released, or through Break when the
 * optional While branch breaks. A ONCE branch is released when it completes or breaks, and a LOOP
 * branch only when it breaks. Begin builds the per-processor list from m_parallelsData and the
 * matching entries of m_outputs. End destroys the branches that remain and returns the list and
 * wrappers to their pools.
 */
using System;
using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [NNode("PARALLEL", "Base", "#387c44", false, false, false)]
    public class NParallelNode : NInputNode
    {
        /// <summary>
        /// Index i pairs with m_parallelsData[i], so this list must have at least as many entries
        /// as m_parallelsData.
        /// </summary>
        [SerializeField, HideInInspector, Output(Name = "Parallel")] List<NOutput> m_outputs = new();
        [SerializeField, HideInInspector, Output(Name = "While")] NOutput m_parallel = new();
        [SerializeField, Output(Name = "Complete"), HideInInspector] NOutput m_complete = new NOutput();
        [SerializeField, Output(Name = "Break"), HideInInspector] NOutput m_break = new NOutput();

        [SerializeField]
        private List<ParallelData> m_parallelsData = new List<ParallelData>();

        NBuffer<List<Parallel>> m_buffer = new NBuffer<List<Parallel>>();
        NBuffer<NProcessor> m_parallelBuffer = new NBuffer<NProcessor>();
        NBuffer<NState> m_stateBuffer = new NBuffer<NState>();

        [Serializable]
        enum ParallelType : int
        {
            ONCE,
            LOOP
        }

        [Serializable]
        class ParallelData
        {
            [SerializeField]
            private ParallelType m_type;
            
            public ParallelType Type => m_type;
        }

        /// <summary>
        /// Pooled pairing of a branch's settings with its running processor, kept for each calling
        /// processor in m_buffer.
        /// </summary>
        class Parallel
        {
            public ParallelData Data { get; set; }
            public NProcessor Processor { get; set; }
        }

        internal override void Begin(NProcessor processor)
        {
            base.Begin(processor);
            List<Parallel> parallels = ListPool<Parallel>.Pop();

            // The list is built back to front, so with three entries it holds branches 2, 1, 0;
            // Run also walks backwards, which ticks them in the order 0, 1, 2. Outputs that test
            // false are skipped and get no processor.
            for (int i = m_parallelsData.Count - 1; i >= 0; i--)
            {
                var data = m_parallelsData[i];
                var output = m_outputs[i];

                if (!output)
                    continue;

                var parallel = ObjectPool<Parallel>.Pop();
                parallel.Data = data;
                parallel.Processor = ObjectPool<NProcessor>.Pop().Init(processor.GUID,output.Node, processor.GraphConfig);
                parallels.Add(parallel);
            }

            m_buffer.Put(processor, parallels);
            
            if (!m_parallel)
            {
                return;
            }

            m_parallelBuffer.Put(processor, ObjectPool<NProcessor>.Pop().Init(processor.GUID, m_parallel.Node, processor.GraphConfig));
            m_stateBuffer.Put(processor, NState.RUNNING);
        }

        internal override void End(NProcessor processor)
        {

            base.End(processor);
            // Only the branches not already released during Run are left here to destroy.
            List<Parallel> parallels = m_buffer.Pop(processor);
            for (int i = 0; i < parallels.Count; i++)
            {
                var parallel = parallels[i];
                NProcessorPool.DestroyPush(parallel.Processor);
                ObjectPool<Parallel>.Push(parallel);
            }

            ListPool<Parallel>.ClearPush(parallels);

            if (!m_parallel)
            {
                return;
            }

            NProcessorPool.DestroyPush(m_parallelBuffer.Pop(processor));

            m_stateBuffer.Pop(processor);
        }

        protected NState Running(NProcessor processor)
        {
            if (!m_parallel)
            {
                return NState.COMPLETE;
            }

            NState state = m_stateBuffer.Pull(processor);

            if (state == NState.BREAK)
            {
                return state;
            }

            NState parallelState = m_parallelBuffer.Pull(processor).Process();

            m_stateBuffer.Put(processor, parallelState);

            return parallelState;
        }

        internal override NResult Run(NProcessor processor)
        {
            List<Parallel> parallels = m_buffer.Pull(processor);

            void ReleaseParallel(Parallel parallel)
            {
                NProcessorPool.DestroyPush(parallel.Processor);
                parallels.Remove(parallel);
                ObjectPool<Parallel>.Push(parallel);
            }

            // Walking downward lets ReleaseParallel remove the current entry without shifting the
            // entries still to be visited.
            for (int i = parallels.Count - 1; i >= 0; i--)
            {
                var parallel = parallels[i];

                var processorState = parallel.Processor.Process();
                switch (parallel.Data.Type)
                {
                    case ParallelType.ONCE:
                        if (processorState is NState.COMPLETE or NState.BREAK)
                        {
                            ReleaseParallel(parallel);
                        }
                        break;
                    // A LOOP branch that completes stays in the list and is processed again on the
                    // next Run; only a BREAK removes it.
                    case ParallelType.LOOP:
                        if (processorState == NState.BREAK)
                        {
                            ReleaseParallel(parallel);
                        }
                        break;
                }
            }

            // The While check comes after the branches are ticked, so they still advance on the
            // tick it breaks, and Break takes precedence over Complete.
            if (Running(processor) == NState.BREAK)
                return NResult.COMPLETE.SetOutput(m_break);

            // With no connected branch outputs the list starts empty, so the first Run completes
            // unless While breaks.
            if (parallels.Count <= 0)
                return NResult.COMPLETE.SetOutput(m_complete);

            return NResult.RUNNING;
        }
    }
}
