/*
 * Runs a subgraph that starts at a referenced REMOTE node in its own pooled processor. It reports
 * Complete when that processor completes and Break when it breaks. An optional While sub-processor
 * runs alongside, and a BREAK from it also ends the node through Break. Begin creates the
 * processors for each calling processor and End destroys them.
 */
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [NNode("Invoke REMOTE", "Base", "#387c44", false, false, false)]
    public class NInvokeRemoteNode : NInputNode
    {
        [SerializeField] NRemoteNode m_remoteNode;
        [SerializeField, Output(Name = "While"), HideInInspector] NOutput m_parallel = new NOutput();

        NBuffer<NProcessor> m_buffer = new NBuffer<NProcessor>();
        NBuffer<NProcessor> m_parallelBuffer = new NBuffer<NProcessor>();
        NBuffer<NState> m_stateBuffer = new NBuffer<NState>();

        private NOutput Parallel => m_parallel;

        internal override void Begin(NProcessor processor)
        {
            base.Begin(processor);

            // The processor's entry node is m_remoteNode itself, whose Run completes at once
            // through its Out output.
            m_buffer.Put(processor, ObjectPool<NProcessor>.Pop().Init(processor.GUID, m_remoteNode, processor.GraphConfig));

            if (!Parallel)
            {
                return;
            }

            m_parallelBuffer.Put(processor, ObjectPool<NProcessor>.Pop().Init(processor.GUID, Parallel.Node, processor.GraphConfig));
            m_stateBuffer.Put(processor, NState.RUNNING);
        }

        internal override void End(NProcessor processor)
        {
            base.End(processor);

            NProcessorPool.DestroyPush(m_buffer.Pop(processor));

            if (!Parallel)
            {
                return;
            }

            NProcessorPool.DestroyPush(m_parallelBuffer.Pop(processor));

            m_stateBuffer.Pop(processor);
        }

        protected NState Running(NProcessor processor)
        {
            if (!Parallel)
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
            // The remote processor is ticked before the While branch, so both advance on every Run
            // even when this Run then leaves through Break.
            NState state = m_buffer.Pull(processor).Process();
            if (Running(processor) == NState.BREAK)
                return NResult.COMPLETE.SetOutput(m_break);
            // Any state other than COMPLETE or BREAK keeps the node running, and the remote
            // processor is ticked again on the next Run.
            switch (state)
            {
                case NState.COMPLETE:
                    return NResult.COMPLETE.SetOutput(m_output);
                case NState.BREAK:
                    return NResult.COMPLETE.SetOutput(m_break);
                default:
                    return NResult.RUNNING;
            }
        }

        [SerializeField, Output(Name = "Complete"), HideInInspector] NOutput m_output = new NOutput();
        [SerializeField, Output(Name = "Break"), HideInInspector] NOutput m_break = new NOutput();

    }
}
