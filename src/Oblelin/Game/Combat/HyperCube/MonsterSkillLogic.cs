/*
 * Gates and runs named monster skills for a behaviour tree. It tracks per-skill cooldowns, a
 * first-use delay after AI start and a gap after any skill finishes. Callers supply the three
 * timing dictionaries, register actions with MapSkillFunction and call OnAIStart to set the
 * reference time. A task asks CanUseSkill and then calls UseSklill each tick. Instant skills
 * succeed at once, while a skill whose action calls SetSkillState with Running stays Running until
 * it is set to Finish. Success stamps a finish time that later CanUseSkill calls measure the gap
 * against.
 */
using BehaviorDesigner.Runtime.Tasks;
using System;
using System.Collections.Generic;
using UnityEngine;
using Action = System.Action;

namespace Oblelin.Game.Combat.HyperCube
{
    public class MonsterSkillLogic
    {
        public enum SkillState
        {
            Running,
            Finish
        }

        /// <summary>
        /// Latest start time of each skill, read against its cooldown.
        /// </summary>
        private Dictionary<string, float> m_skillExeTime = new Dictionary<string, float>();
        /// <summary>
        /// Last Success time of each skill; every entry counts toward the pre-skill gap of all
        /// skills.
        /// </summary>
        private Dictionary<string, float> m_skillFinTime = new Dictionary<string, float>();
        private float m_aiStartTime;
        private HashSet<string> m_skillExecuted = new HashSet<string>();
        private Dictionary<string, float> m_coolDown;
        private Dictionary<string, float> m_delay;
        private Dictionary<string, float> m_preSkillGap;
        private Dictionary<string, Action> m_skillFuncs = new Dictionary<string, Action>();
        /// <summary>
        /// Holds entries only for long-running skills, added by SetSkillState and removed once a
        /// Finish is read.
        /// </summary>
        private Dictionary<string, SkillState> m_currentRunningSkills = new Dictionary<string, SkillState>();

        #region set

        public void SetCooldowns(Dictionary<string, float> data)
        {
            m_coolDown = data;
        }

        public void SetSkillDelay(Dictionary<string, float> data)
        {
            m_delay = data;
        }

        public void SetPreSkillGap(Dictionary<string, float> data)
        {
            m_preSkillGap = data;
        }

        public void OnAIStart()
        {
            m_aiStartTime = Time.time;
        }

        /// <summary>
        /// Clears runtime history only; the timing dictionaries and mapped functions are kept.
        /// </summary>
        public void Reset()
        {
            m_aiStartTime = 0f;
            m_skillExeTime.Clear();
            m_skillFinTime.Clear();
            m_skillExecuted.Clear();
            m_currentRunningSkills.Clear();
        }

        public void MapSkillFunction(string skillId, Action func)
        {
            m_skillFuncs[skillId] = func;
        }

        #endregion set

        #region usage

        public bool CanUseSkill(string skillId)
        {
            if (m_currentRunningSkills.TryGetValue(skillId, out var state))
            {
                if (state == SkillState.Running)
                    return false;
            }
            if (m_skillExecuted.Contains(skillId))
            {
                // Already used: blocked until its cooldown has passed since the last start, so a
                // cooldown of 5 and a start at 10 block until 15. The indexer throws
                // KeyNotFoundException when the skill has no entry in a timing dictionary.
                if (Time.time - m_skillExeTime[skillId] < m_coolDown[skillId])
                {
                    return false;
                }
            }
            else
            {
                // Never used: blocked until its delay has passed since OnAIStart.
                if (Time.time - m_aiStartTime < m_delay[skillId])
                {
                    return false;
                }
            }

            // Any skill's recent finish blocks this one. With a gap of 2 and some skill finishing
            // at 20, this skill cannot start before 22.
            foreach (float s in m_skillFinTime.Values)
            {
                if (Time.time - s < m_preSkillGap[skillId])
                {
                    return false;
                }
            }

            return true;
        }

        public TaskStatus UseSklill(string skillId)
        {
            TaskStatus stat = TaskStatus.Running;

            if(m_currentRunningSkills.ContainsKey(skillId))
            {
                stat = CheckSkillStatus(skillId);
            }
            else if (m_skillFuncs.ContainsKey(skillId))
            {
                // Execution is recorded before the action runs, so the cooldown counts from the
                // start, not the end.
                m_skillExecuted.Add(skillId);
                m_skillExeTime[skillId] = Time.time;
                m_skillFuncs[skillId]();
                // An action marks itself long-running by calling SetSkillState inside; otherwise
                // it counts as done within this call.
                if (m_currentRunningSkills.ContainsKey(skillId))
                {
                    stat = CheckSkillStatus(skillId);
                }
                else
                    stat = TaskStatus.Success;
            }
            else
                stat = TaskStatus.Failure;

            if (stat == TaskStatus.Success)
            {
                m_skillFinTime[skillId] = Time.time;
            }
            return stat;
        }

        private TaskStatus CheckSkillStatus(string skillId)
        {
            // A Finish entry is reported as Success once and then removed, so the next call starts
            // the skill anew.
            switch (m_currentRunningSkills[skillId])
            {
                case SkillState.Running:
                    return TaskStatus.Running;

                default:
                case SkillState.Finish:
                    m_currentRunningSkills.Remove(skillId);
                    return TaskStatus.Success;
            }
        }

        public bool CheckSkillCasting(string skillID)
        {
            if (!m_currentRunningSkills.ContainsKey(skillID))
                return false;

            // A Finish entry is removed here too, but without the finish time that UseSklill
            // records on Success.
            if (CheckSkillStatus(skillID) == TaskStatus.Running)
                return true;

            return false;
        }

        public void SetSkillState(string skillId, SkillState state)
        {
            m_currentRunningSkills[skillId] = state;
        }

        /// <summary>
        /// Lets callers move the start time that the cooldown is measured from.
        /// </summary>
        public void SetSkillExeTime(string skillId, float exeTime)
        {
            m_skillExeTime[skillId] = exeTime;
        }

        #endregion usage
    }
}
