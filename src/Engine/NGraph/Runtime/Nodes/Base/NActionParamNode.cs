/*
 * Node that evaluates a bool parameter on each tick and stays RUNNING while it is true, completing
 * through Complete when it turns false. When the While output is set, Begin starts a pooled child
 * processor at that branch, each Run ticks that child once, and End returns it to NProcessorPool.
 * All per-run data sits in buffers keyed by processor, so one node instance can serve several
 * processors at once. For each processor, Begin must run before Run and End, because End pops the
 * entries that Begin put.
 */
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [NNodeAttribute("Invoke ACTION", "Method", "#56b32c")]
    public class NActionParamNode : NBaseParamNode<NGeneratedParam<bool>>
    {
        /// <summary>
        /// Per-processor child processor for the While branch and the last state it reported.
        /// </summary>
        private NBuffer<NProcessor> m_parallelBuffer = new NBuffer<NProcessor>();
        private NBuffer<NState> m_stateBuffer = new NBuffer<NState>();
        
        [HideInInspector]
        [SerializeField]
        [Output(Name = "While")]
        private NOutput m_parallel = new NOutput();

        [HideInInspector]
        [SerializeField]
        [Output(Name = "Complete")]
        private NOutput m_complete = new NOutput();

        [HideInInspector]
        [SerializeField]
        [Output(Name = "Break")]
        private NOutput m_break = new NOutput();

        internal override NResult Run(NProcessor processor)
        {
            var result = Param.GetValue(processor);

            // Break is checked before the parameter result, so a child BREAK wins even on the tick
            // the parameter turns false.
            if (Running(processor) == NState.BREAK)
            {
                return NResult.COMPLETE.SetOutput(m_break);
            }

            if (result == false)
            {
                return NResult.COMPLETE.SetOutput(m_complete);
            }

            return NResult.RUNNING;
        }

        internal override void Begin(NProcessor processor)
        {
            if (m_parallel == false)
            {
                return;
            }
            
            m_parallelBuffer.Put(processor, ObjectPool<NProcessor>.Pop().Init(processor.GUID, m_parallel.Node, processor.GraphConfig));
            m_stateBuffer.Put(processor, NState.RUNNING);
        }

        protected NState Running(NProcessor processor)
        {
            if (m_parallel == false)
            {
                return NState.COMPLETE;
            }

            var state = m_stateBuffer.Pull(processor);

            // A stored BREAK is sticky: once the child breaks, it is not processed again.
            if (state == NState.BREAK)
            {
                return state;
            }
            
            var parallel = m_parallelBuffer.Pull(processor);
            state = parallel.Process();
                
            m_stateBuffer.Put(processor, state);

            return state;
        }

        internal override void End(NProcessor processor)
        {
            if (m_parallel == false)
            {
                return;
            }

            var parallel = m_parallelBuffer.Pop(processor);
            
            NProcessorPool.DestroyPush(parallel);
            
            m_stateBuffer.Pop(processor);
        }
    }
}
