/*
 * Tracks one AI skill's state and timing. Casting is gated by a pre-gap, a first-use delay and a
 * cooldown, and the state moves between Running, Completed, Interrupted and Failed. Cast,
 * Interrupt and Fail call caller-supplied actions when set, otherwise the built-in On* handlers.
 * OnStart counts a use and records start times. A failure after start undoes that, so a failed
 * cast does not use up the cooldown.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class BaseAISkill<SkillEnum, SkillConfigClass> where SkillEnum : Enum
        where SkillConfigClass : BaseAISkillConfig<SkillEnum>
    {
        protected SkillConfigClass m_config;

        protected Action m_castFunc;
        protected Action m_interruptFunc;
        protected Action m_failFunc;

        private AISkillState m_state;
        private int m_useCount;
        private float m_prevLastStartTime;
        private float m_lastStartTime;
        private float m_lastEndTime;

        protected internal AISkillState State
        {
            get => m_state;
            set => m_state = value;
        }

        internal virtual SkillEnum GetKey()
        {
            return m_config.Key;
        }

        internal virtual float GetDelay()
        {
            return m_config.Delay;
        }

        internal virtual float GetCooldown()
        {
            return m_config.Cooldown;
        }

        internal virtual float GetPreGap()
        {
            return m_config.PreGap;
        }

        internal virtual int GetPriority()
        {
            return m_config.Priority;
        }

        internal void SetConfig(SkillConfigClass config)
        {
            m_config = config;
        }

        internal void SetCastFunc(Action func)
        {
            m_castFunc = func;
        }

        internal void SetInterruptFunc(Action func)
        {
            m_interruptFunc = func;
        }

        internal void SetFailFunc(Action func)
        {
            m_failFunc = func;
        }

        internal virtual void Reset()
        {
            m_state = AISkillState.NullState;
            m_useCount = 0;
            m_prevLastStartTime = 0f;
            m_lastStartTime = 0f;
            m_lastEndTime = 0f;
        }

        /// <summary>
        /// Example with PreGap 1 and Cooldown 5, this skill last started at 10 s and any skill last
        /// ended at 12 s. At 13 s the gap has passed but only 3 s of cooldown have run, so the
        /// result is false; from 15 s it is true. Before the first use, Delay is measured from
        /// aiStartTime instead.
        /// </summary>
        internal virtual bool CanCastCheck(float aiStartTime, float anySkillLastEndTime)
        {
            if (Time.time - anySkillLastEndTime < GetPreGap())
            {
                return false;
            }

            if (m_useCount == 0)
            {
                return Time.time - aiStartTime >= GetDelay();
            }

            return Time.time - m_lastStartTime >= GetCooldown();
        }

        internal virtual void Cast()
        {
            if (m_castFunc != null)
            {
                m_castFunc();
            }
            else
            {
                // Without a cast action, the skill starts and completes in the same call and still
                // counts a use.
                OnStart();
                OnEnd();
            }
        }

        internal virtual void Interrupt()
        {
            // Interrupt and Fail do nothing unless the skill is Running.
            if (m_state == AISkillState.Running)
            {
                if (m_interruptFunc != null)
                {
                    m_interruptFunc();
                }
                else
                {
                    OnInterrupt();
                }
            }
        }

        internal virtual void Fail()
        {
            if (m_state == AISkillState.Running)
            {
                if (m_failFunc != null)
                {
                    m_failFunc();
                }
                else
                {
                    OnFail();
                }
            }
        }

        internal virtual void OnStart()
        {
            m_state = AISkillState.Running;
            m_useCount++;
            // Keeps one earlier start time so OnFailAfterStart can roll back a single start.
            m_prevLastStartTime = m_lastStartTime;
            m_lastStartTime = Time.time;
        }

        internal virtual void OnEnd()
        {
            m_lastEndTime = Time.time;
            m_state = AISkillState.Completed;
        }

        internal virtual void OnInterrupt()
        {
            // An interrupted cast still counts as a use, so the cooldown runs from its start.
            m_lastEndTime = Time.time;
            m_state = AISkillState.Interrupted;
        }

        internal virtual void OnFail()
        {
            // Failing while Running undoes the start; failing earlier only marks the state.
            if (m_state == AISkillState.Running)
            {
                OnFailAfterStart();
            }
            else
            {
                OnFailBeforeStart();
            }
        }

        internal virtual void OnFailBeforeStart()
        {
            m_state = AISkillState.Failed;
        }

        internal virtual void OnFailAfterStart()
        {
            // For example, starts at 10 s and 20 s leave prev at 10 and last at 20. Failing the
            // second start restores last to 10 and lowers the use count by one.
            m_state = AISkillState.Failed;
            m_useCount--;
            m_lastStartTime = m_prevLastStartTime;
        }
    }
}
