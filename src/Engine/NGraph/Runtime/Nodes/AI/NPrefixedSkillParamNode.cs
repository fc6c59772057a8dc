/*
 * Extends the skill node with a prefix phase that runs before the skill is cast. On the first
 * tick, RunHelper validates the key and calls OnSkillEnterPrefixion. It then steps the Prefixion
 * branch once per tick until that branch reports BREAK, casts the skill, and only after that
 * starts checking the While branch. Per-processor state is kept in NBuffers through Put, Pull and
 * Pop calls. Begin pushes that state and End pops it, so Begin and End must pair for each
 * processor.
 */
using System;
using Oblelin.Game.AI;
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;
using AISkillState = Oblelin.Game.AI.AISkillState;

namespace Engine.NGraph.Runtime.Nodes.AI
{
    public abstract class NPrefixedSkillParamNode<
        SkillEnum,
        SkillConfigClass,
        SkillClass,
        AgentType> : NSkillParamNode<SkillEnum, SkillConfigClass, SkillClass, AgentType>
        where SkillEnum : Enum
        where SkillConfigClass : BaseAISkillConfig<SkillEnum>
        where SkillClass : PrefixedAISkill<SkillEnum, SkillConfigClass>, new()
        where AgentType : PrefixedAISkillAgent<SkillEnum, SkillConfigClass, SkillClass>
    {
        // serialized
        [HideInInspector, SerializeField, Output(Name = "Prefixion")]
        private NOutput m_prefixion = new NOutput();

        // cached
        private NBuffer<bool> m_isSkillPassedPrefixionBuffer = new NBuffer<bool>();
        private NBuffer<NProcessor> m_prefixionProcessorBuffer = new NBuffer<NProcessor>();
        private NBuffer<NState> m_prefixionStateBuffer = new NBuffer<NState>();

        protected bool IsSkillPassedPrefixion(NProcessor processor)
        {
            return m_isSkillPassedPrefixionBuffer.Pull(processor);
        }

        protected void InitiateIsSkillPassedPrefixion(NProcessor processor, bool isInitiated)
        {
            m_isSkillPassedPrefixionBuffer.Put(processor, isInitiated);
        }

        /// <summary>
        /// Pops the current flag before putting the new one, so each processor keeps exactly one
        /// value between Begin's Put and End's Pop.
        /// </summary>
        protected void ModifyIsSkillPassedPrefixion(NProcessor processor, bool isInitiated)
        {
            m_isSkillPassedPrefixionBuffer.Pop(processor);
            m_isSkillPassedPrefixionBuffer.Put(processor, isInitiated);
        }

        protected void ClearIsSkillPassedPrefixion(NProcessor processor)
        {
            m_isSkillPassedPrefixionBuffer.Pop(processor);
        }

        internal override void Begin(NProcessor processor)
        {
            base.Begin(processor);

            // The flag starts false on every run and flips to true only once the prefixion branch
            // returns BREAK.
            InitiateIsSkillPassedPrefixion(processor, false);

            if (m_prefixion)
            {
                // The sub-processor shares the parent's GUID and graph config but starts at the
                // Prefixion branch's node; End returns it to the pool.
                m_prefixionProcessorBuffer.Put(
                    processor,
                    ObjectPool<NProcessor>.Pop()
                        .Init(processor.GUID, m_prefixion.Node, processor.GraphConfig)
                );
                
                // Seeding RUNNING makes the first RunningPrefixion call process the branch instead
                // of returning early.
                m_prefixionStateBuffer.Put(processor, NState.RUNNING);
            }
        }

        internal override NResult RunHelper(NProcessor processor, AgentType skillAgent, SkillEnum skillKey)
        {
            if (!IsSkillInitiated(processor))
            {
                // The node is marked initiated before validation, so the entry steps run only on
                // the first tick, whether the key is valid or not.
                ModifyIsSkillInitiated(processor, true);
                
                if (!skillAgent.IsSkillKeyValid(skillKey))
                {
                    return NResult.COMPLETE.SetOutput(FailureOutput);
                }
                
                skillAgent.OnSkillEnterPrefixion(skillKey);
            }

            // Without a Prefixion branch, RunningPrefixion returns BREAK at once, so the skill is
            // cast on the first tick. With a branch, the cast waits for the tick on which the
            // branch first returns BREAK.
            if (!IsSkillPassedPrefixion(processor) && RunningPrefixion(processor) == NState.BREAK)
            {
                ModifyIsSkillPassedPrefixion(processor, true);
                skillAgent.CastSkill(skillKey);
            }

            // The While branch is consulted only after the cast, so it cannot interrupt a skill
            // that is still in its prefix phase.
            if (IsSkillPassedPrefixion(processor) && RunningParallel(processor) == NState.BREAK)
            {
                skillAgent.InterruptSkill(skillKey);
                return NResult.COMPLETE.SetOutput(InterruptOutput);
            }

            // Both Prefixing and Running keep the node RUNNING; any state not listed here leaves
            // through Failure.
            switch (skillAgent.GetSkillState(skillKey))
            {
                case AISkillState.Prefixing:
                case AISkillState.Running:
                    return NResult.RUNNING;
                case AISkillState.Completed:
                    return NResult.COMPLETE.SetOutput(CompleteOutput);
                case AISkillState.Interrupted:
                    return NResult.COMPLETE.SetOutput(InterruptOutput);
                default:
                    return NResult.COMPLETE.SetOutput(FailureOutput);
            }
        }

        protected internal NState RunningPrefixion(NProcessor processor)
        {
            // With no Prefixion branch this reports BREAK, which RunHelper reads as the prefix
            // phase being finished.
            if (!m_prefixion) return NState.BREAK;

            var lastState = m_prefixionStateBuffer.Pull(processor);

            // BREAK is sticky: once stored, the sub-processor is never processed again for this
            // run.
            if (lastState == NState.BREAK)
            {
                return lastState;
            }

            var state = m_prefixionProcessorBuffer.Pull(processor).Process();
            m_prefixionStateBuffer.Put(processor, state);
            return state;
        }

        internal override void End(NProcessor processor)
        {
            // Releases this class's buffers first; base.End then releases the initiated flag,
            // agent, key and While sub-processor.
            ClearIsSkillPassedPrefixion(processor);

            if (m_prefixion)
            {
                NProcessorPool.DestroyPush(m_prefixionProcessorBuffer.Pop(processor));
                m_prefixionStateBuffer.Pop(processor);
            }

            base.End(processor);
        }
    }
}
