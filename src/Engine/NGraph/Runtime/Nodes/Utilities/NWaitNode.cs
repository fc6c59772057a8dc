/*
 * Timer node: Begin stores the float parameter as the remaining seconds for each processor, and
 * each Run subtracts Time.deltaTime. The node stays RUNNING while time remains and completes
 * through Complete once it runs out. An optional While branch runs in a pooled child processor
 * that is ticked once per Run and released in End, and a BREAK from that child exits through
 * Break. All state sits in processor-keyed buffers, so for each processor Begin must come before
 * Run and End.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Utilities
{
    [NNodeAttribute("Wait", "Utilities", "#34495E")]
    public class NWaitNode : NBaseParamNode<NGeneratedParam<float>>
    {
        [HideInInspector]
        [SerializeField]
        [Output(Name = "While")]
        private NOutput m_parallel = new NOutput();

        [HideInInspector]
        [SerializeField]
        [Output(Name = "Complete")]
        private NOutput m_complete = new NOutput();

        [SerializeField]
        [HideInInspector]
        [Output(Name = "Break")]
        private NOutput m_break = new NOutput();

        private NBuffer<float> m_buffer = new NBuffer<float>();
        private NBuffer<NProcessor> m_parallelBuffer = new NBuffer<NProcessor>();
        private NBuffer<NState> m_stateBuffer = new NBuffer<NState>();

        internal override NResult Run(NProcessor processor)
        {
            // For example, 0.05 s with 0.02 s frames leaves 0.03, then 0.01, then -0.01, so the
            // third Run completes. A start value of zero or less completes on the first Run.
            var time = m_buffer.Pull(processor);
            time -= Time.deltaTime;

            var result = time > 0;
            
            m_buffer.Put(processor, time);

            // The child is ticked before the timeout is acted on, and its BREAK takes priority
            // even on the frame the timer expires.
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
            m_buffer.Put(processor, Param.GetValue(processor));
            
            if (m_parallel == false)
            {
                return;
            }
            
            m_parallelBuffer.Put(processor, ObjectPool<NProcessor>.Pop().Init(processor.GUID, m_parallel.Node, processor.GraphConfig));
            m_stateBuffer.Put(processor, NState.RUNNING);
        }

        private NState Running(NProcessor processor)
        {
            if (m_parallel == false)
            {
                return NState.COMPLETE;
            }

            var state = m_stateBuffer.Pull(processor);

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
            // The timer entry is removed whether or not a While branch exists.
            m_buffer.Pop(processor);
            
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
