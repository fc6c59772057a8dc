/*
 * Drives an IEnumerator taken from a generated parameter as a graph node. It advances the
 * enumerator by one MoveNext per Run and completes when it is exhausted. An optional While
 * sub-processor is ticked alongside and can end it early through Break. Begin evaluates the
 * parameter once and stores the enumerator per processor, and End releases it along with any While
 * processor.
 */
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [NNode("Invoke ENUMERATOR", "Method", "#56b32c", false, false, false)]
    public class NEnumeratorParamNode : NBaseParamNode<NGeneratedParam<System.Collections.IEnumerator>>
    {
        [SerializeField, Output(Name = "While"), HideInInspector] NOutput m_parallel = new NOutput();
        [SerializeField, Output(Name = "Complete"), HideInInspector] NOutput m_complete = new NOutput();
        [SerializeField, Output(Name = "Break"), HideInInspector] NOutput m_break = new NOutput();

        NBuffer<NProcessor> m_parallelBuffer = new NBuffer<NProcessor>();
        NBuffer<NState> m_stateBuffer = new NBuffer<NState>();
        NBuffer<System.Collections.IEnumerator> m_enumeratorBuffer = new NBuffer<System.Collections.IEnumerator>();

        /// <summary>
        /// Current is never read, so each yield costs exactly one Run. An iterator with two yield
        /// returns gives RUNNING twice and Complete on the third Run.
        /// </summary>
        internal override NResult Run(NProcessor processor)
        {
            var enumerator = m_enumeratorBuffer.Pull(processor);

            // The While branch is checked before MoveNext, so on a tick where it breaks the
            // enumerator is not advanced.
            if (Running(processor) == NState.BREAK)
                return NResult.COMPLETE.SetOutput(m_break);

            if (enumerator.MoveNext() == false)
                return NResult.COMPLETE.SetOutput(m_complete);

            return NResult.RUNNING;
        }

        internal override void Begin(NProcessor processor)
        {
            m_enumeratorBuffer.Put(processor, Param.GetValue(processor));

            if (!m_parallel)
            {
                return;
            }

            m_parallelBuffer.Put(processor, ObjectPool<NProcessor>.Pop().Init(processor.GUID, m_parallel.Node, processor.GraphConfig));
            m_stateBuffer.Put(processor, NState.RUNNING);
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

        internal override void End(NProcessor processor)
        {
            m_enumeratorBuffer.Pop(processor);

            if (!m_parallel)
            {
                return;
            }

            NProcessorPool.DestroyPush(m_parallelBuffer.Pop(processor));

            m_stateBuffer.Pop(processor);
        }

    }
}
