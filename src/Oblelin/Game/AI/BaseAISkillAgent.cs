/*
 * Keeps one skill object per configured key, and for an AI it picks, casts and tracks those
 * skills. The constructor fills a key-to-skill dictionary and a key array in config order.
 * SelectSkill scans candidate keys and returns the castable one with the highest priority, or the
 * null key. Callers report each skill's lifecycle through the OnSkill methods. Ending or
 * interrupting a skill records the current time, which is passed to every skill's cast check along
 * with the start time set by OnAIStart. Any key missing from the dictionary throws
 * KeyNotFoundException from the indexer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class BaseAISkillAgent<SkillEnum, SkillConfigClass, SkillClass>
        where SkillEnum : Enum
        where SkillConfigClass : BaseAISkillConfig<SkillEnum>
        where SkillClass : BaseAISkill<SkillEnum, SkillConfigClass>, new()
    {
        /// <summary>
        /// If two configs share a key, the later skill replaces the earlier one here, but the key
        /// still appears twice in m_allSkillKeys.
        /// </summary>
        protected Dictionary<SkillEnum, SkillClass> m_skillDict = new Dictionary<SkillEnum, SkillClass>();
        /// <summary>
        /// Last-in-first-out keys pushed by CacheSkillKey; popping an empty stack throws
        /// InvalidOperationException, and nothing in this class reads the stack.
        /// </summary>
        protected Stack<SkillEnum> m_skillKeyCache = new Stack<SkillEnum>();

        /// <summary>
        /// Returned by SelectSkill when no candidate can be cast; it does not have to exist in
        /// m_skillDict.
        /// </summary>
        protected SkillEnum m_nullSkillKey;
        /// <summary>
        /// Default candidate set for SelectSkill and NotAnySkillReady, in config order.
        /// </summary>
        protected SkillEnum[] m_allSkillKeys;

        /// <summary>
        /// Time.time when OnAIStart was last called, or zero after Reset; handed to every cast
        /// check.
        /// </summary>
        float m_aiStartTime;
        /// <summary>
        /// Time.time of the latest end or interrupt of any skill, shared by all skills' cast
        /// checks.
        /// </summary>
        float m_anySkillLastEndTime;

        public BaseAISkillAgent(SkillConfigClass[] skillConfigs, SkillEnum nullSkillKey)
        {
            var skillCount = skillConfigs.Length;
            m_allSkillKeys = new SkillEnum[skillCount];
            for (int i = 0; i < skillCount; i++)
            {
                var skillConfig = skillConfigs[i];
                var key = skillConfig.Key;
                var skill = new SkillClass();
                skill.SetConfig(skillConfig);
                m_skillDict[key] = skill;
                m_allSkillKeys[i] = key;
            }
            m_nullSkillKey = nullSkillKey;
        }

        #region Set Func
        public void SetSkillCastFunc(SkillEnum skillKey, Action func)
        {
            m_skillDict[skillKey].SetCastFunc(func);
        }
        public void SetSkillInterruptFunc(SkillEnum skillKey, Action func)
        {
            m_skillDict[skillKey].SetInterruptFunc(func);
        }
        public void SetSkillFailFunc(SkillEnum skillKey, Action func)
        {
            m_skillDict[skillKey].SetFailFunc(func);
        }
        #endregion Set Func

        public void Reset()
        {
            m_aiStartTime = 0.0f;
            m_anySkillLastEndTime = 0.0f;
            foreach (var skill in m_skillDict.Values)
            {
                skill.Reset();
            }
        }

        #region Skill Key Cache
        public void CacheSkillKey(SkillEnum skillKey)
        {
            m_skillKeyCache.Push(skillKey);
        }

        public void UncacheSkillKey()
        {
            m_skillKeyCache.Pop();
        }
        #endregion Skill Key Cache

        public void OnAIStart()
        {
            m_aiStartTime = Time.time;
        }

        public AISkillState GetSkillState(SkillEnum skillKey)
        {
            return m_skillDict[skillKey].State;
        }

        public virtual bool CanCastSkill(SkillEnum skillKey)
        {
            // Whether a skill can be cast is decided entirely by the skill's own check, using the
            // two shared timestamps.
            return m_skillDict[skillKey].CanCastCheck(m_aiStartTime, m_anySkillLastEndTime);
        }

        public virtual bool NotAnySkillReady()
        {
            return NotAnySkillReady(m_allSkillKeys);
        }

        /// <summary>
        /// Returns true for an empty array, because no key can be cast.
        /// </summary>
        public virtual bool NotAnySkillReady(SkillEnum[] skillKeys)
        {
            for (int i = 0; i < skillKeys.Length; i++)
            {
                if (CanCastSkill(skillKeys[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public virtual bool IsSkillKeyValid(SkillEnum skillKey)
        {
            return m_skillDict.ContainsKey(skillKey);
        }

        public virtual SkillEnum SelectSkill()
        {
            return SelectSkill(m_allSkillKeys);
        }

        /// <summary>
        /// Priority is read first, so lower-priority keys skip CanCastSkill; the strict &gt; keeps
        /// the earliest key on ties. For example, priorities 3, 5, 5 with all castable select the
        /// second key. A skill with priority int.MinValue is never selected.
        /// </summary>
        public virtual SkillEnum SelectSkill(params SkillEnum[] skillKeys)
        {
            int maxPriority = int.MinValue;
            SkillEnum selectedSkillKey = m_nullSkillKey;
            for (int i = 0; i < skillKeys.Length; i++)
            {
                var skillKey = skillKeys[i];
                int skillPriority = m_skillDict[skillKey].GetPriority();
                if (skillPriority > maxPriority && CanCastSkill(skillKey))
                {
                    maxPriority = skillPriority;
                    selectedSkillKey = skillKey;
                }
            }
            return selectedSkillKey;
        }

        public virtual void CastSkill(SkillEnum skillKey)
        {
            m_skillDict[skillKey].Cast();
        }

        public virtual void InterruptSkill(SkillEnum skillKey)
        {
            m_skillDict[skillKey].Interrupt();
        }

        public virtual void FailSkill(SkillEnum skillKey)
        {
            m_skillDict[skillKey].Fail();
        }

        public virtual void OnSkillStart(SkillEnum skillKey)
        {
            m_skillDict[skillKey].OnStart();
        }

        public virtual void OnSkillEnd(SkillEnum skillKey)
        {
            m_skillDict[skillKey].OnEnd();
            // Updated after the skill's own OnEnd, so later cast checks see this end time.
            m_anySkillLastEndTime = Time.time;
        }

        public virtual void OnSkillInterrupted(SkillEnum skillKey)
        {
            m_skillDict[skillKey].OnInterrupt();
            m_anySkillLastEndTime = Time.time;
        }

        public virtual void OnSkillFailed(SkillEnum skillKey)
        {
            // A Running skill has already started, so its failure goes to the after-start path;
            // any other state counts as failing before start.
            if (m_skillDict[skillKey].State == AISkillState.Running)
            {
                OnSkillFailedAfterStart(skillKey);
            }
            else
            {
                OnSkillFailedBeforeStart(skillKey);
            }
        }

        internal virtual void OnSkillFailedBeforeStart(SkillEnum skillKey)
        {
            m_skillDict[skillKey].OnFailBeforeStart();
        }

        internal virtual void OnSkillFailedAfterStart(SkillEnum skillKey)
        {
            m_skillDict[skillKey].OnFailAfterStart();
        }
    }
}
