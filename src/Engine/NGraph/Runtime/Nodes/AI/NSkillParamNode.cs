/*
 * Runs an AI skill, chosen by an enum parameter, on the agent component taken from the processor's
 * target. Begin captures the agent and key for each processor and, when the While output tests
 * true, builds a pooled sub-processor for that branch. Run wraps RunHelper in CacheSkillKey and
 * UncacheSkillKey. RunHelper casts the skill on the first tick, then on each tick steps the While
 * branch and maps the skill state to the Complete, Interrupt or Failure output. End pops every
 * buffer that Begin pushed, so the two must pair for each processor.
 */
using System;
using Oblelin.Game.AI;
using Engine.NGraph.Runtime.Nodes.Base;
using Engine.OperationGraph.Operations.Interfaces;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;
using AISkillState = Oblelin.Game.AI.AISkillState;

namespace Engine.NGraph.Runtime.Nodes.AI
{
    public abstract class NSkillParamNode<
        SkillEnum,
        SkillConfigClass,
        SkillClass,
        AgentType> : NBaseParamNode<NGeneratedParam<SkillEnum>>
        where SkillEnum : Enum
        where SkillConfigClass : BaseAISkillConfig<SkillEnum>
        where SkillClass : BaseAISkill<SkillEnum, SkillConfigClass>, new()
        where AgentType : BaseAISkillAgent<SkillEnum, SkillConfigClass, SkillClass>
    {
        // serialized
        [HideInInspector, SerializeField, Output(Name = "While")]
        private NOutput m_parallel = new NOutput();
        [SerializeField, Output(Name = "Complete")]
        [HideInInspector] private NOutput m_complete = new NOutput();
        [SerializeField, HideInInspector, Output(Name = "Interrupt")]
        private NOutput m_interrupt = new NOutput();
        [SerializeField, HideInInspector, Output(Name = "Failure")]
        private NOutput m_failure = new NOutput();

        // cached
        private NBuffer<bool>
            m_isSkillInitiatedBuffer = new NBuffer<bool>();
        private NBuffer<AgentType>
            m_skillAgentBuffer = new NBuffer<AgentType>();
        private NBuffer<SkillEnum>
            m_skillKeyBuffer = new NBuffer<SkillEnum>();
        /// <summary>
        /// Holds the While-branch sub-processor for each processor, while m_parallelStateBuffer
        /// holds that branch's last returned state.
        /// </summary>
        private NBuffer<NProcessor> m_parallelProcessorBuffer = new NBuffer<NProcessor>();
        private NBuffer<NState> m_parallelStateBuffer = new NBuffer<NState>();
       
        protected NOutput CompleteOutput => m_complete;
        protected NOutput InterruptOutput => m_interrupt;
        protected NOutput FailureOutput => m_failure;
        
        protected bool IsSkillInitiated(NProcessor processor)
        {
            return m_isSkillInitiatedBuffer.Pull(processor);
        }

        protected void InitiateIsSkillInitiated(NProcessor processor, bool isInitiated)
        {
            m_isSkillInitiatedBuffer.Put(processor, isInitiated);
        }

        /// <summary>
        /// Pops before putting so each processor keeps a single stored flag between Begin and End.
        /// </summary>
        protected void ModifyIsSkillInitiated(NProcessor processor, bool isInitiated)
        {
            m_isSkillInitiatedBuffer.Pop(processor);
            m_isSkillInitiatedBuffer.Put(processor, isInitiated);
        }

        protected void ClearIsSkillInitiated(NProcessor processor)
        {
            m_isSkillInitiatedBuffer.Pop(processor);
        }

        

        internal override void Begin(NProcessor processor)
        {
            InitiateIsSkillInitiated(processor, false);

            // The agent and key are read once in Begin, so changes to the parameter during the run
            // take effect only at the next Begin.
            m_skillAgentBuffer.Put(processor, NTarget.Get<AgentType>(processor));
            m_skillKeyBuffer.Put(
                processor,
                Param.GetValue(processor)
            );

            if (m_parallel)
            {
                m_parallelProcessorBuffer.Put(
                    processor,
                    ObjectPool<NProcessor>.Pop()
                        .Init(processor.GUID, m_parallel.Node, processor.GraphConfig)
                );
                
                // Seeding RUNNING makes the first RunningParallel call step the branch rather than
                // return early.
                m_parallelStateBuffer.Put(processor, NState.RUNNING);
            }
        }

        internal override NResult Run(NProcessor processor)
        {
            var skillAgent = m_skillAgentBuffer.Pull(processor);
            var skillKey = m_skillKeyBuffer.Pull(processor);

            // Bracketing RunHelper with CacheSkillKey and UncacheSkillKey means agent calls made
            // during this tick see this key; every return path of RunHelper passes through the
            // uncache call unless it throws.
            skillAgent.CacheSkillKey(skillKey);
            var res = RunHelper(processor, skillAgent, skillKey);
            skillAgent.UncacheSkillKey();

            return res;
        }

        internal virtual NResult RunHelper(NProcessor processor, AgentType skillAgent, SkillEnum skillKey)
        {
            if (!IsSkillInitiated(processor))
            {
                ModifyIsSkillInitiated(processor, true);
                
                // An invalid key completes through Failure without casting; the initiated flag is
                // already true, so the check is not repeated.
                if (!skillAgent.IsSkillKeyValid(skillKey))
                {
                    return NResult.COMPLETE.SetOutput(m_failure);
                }
                
                skillAgent.CastSkill(skillKey);
            }

            // With no While branch, RunningParallel returns COMPLETE and never BREAK, so only the
            // skill state decides the result. A BREAK from the branch interrupts the skill and
            // leaves through Interrupt.
            if (RunningParallel(processor) == NState.BREAK)
            {
                skillAgent.InterruptSkill(skillKey);
                return NResult.COMPLETE.SetOutput(m_interrupt);
            }

            // Only Running keeps the node alive here; Prefixing, like any other unlisted state,
            // falls to the default case and leaves through Failure.
            switch (skillAgent.GetSkillState(skillKey))
            {
                case AISkillState.Running:
                    return NResult.RUNNING;
                case AISkillState.Completed:
                    return NResult.COMPLETE.SetOutput(m_complete);
                case AISkillState.Interrupted:
                    return NResult.COMPLETE.SetOutput(m_interrupt);
                default:
                    return NResult.COMPLETE.SetOutput(m_failure);
            }
        }

        protected NState RunningParallel(NProcessor processor)
        {
            if (!m_parallel) return NState.COMPLETE;

            var lastState = m_parallelStateBuffer.Pull(processor);

            // BREAK is sticky: once it is stored, the branch is not processed again during this
            // run.
            if (lastState == NState.BREAK)
            {
                return lastState;
            }

            // Each call advances the branch by one Process step and stores the result, so the
            // branch advances in lockstep with this node's ticks.
            var state = m_parallelProcessorBuffer.Pull(processor).Process();
            m_parallelStateBuffer.Put(processor, state);
            return state;
        }

        internal override void End(NProcessor processor)
        {
            // Pops each buffer that Begin pushed, and returns the pooled sub-processor through
            // NProcessorPool.DestroyPush.
            ClearIsSkillInitiated(processor);
            
            m_skillAgentBuffer.Pop(processor);
            m_skillKeyBuffer.Pop(processor);
            if (m_parallel)
            {
                NProcessorPool.DestroyPush(m_parallelProcessorBuffer.Pop(processor));
                m_parallelStateBuffer.Pop(processor);
            }
        }
    }
}
