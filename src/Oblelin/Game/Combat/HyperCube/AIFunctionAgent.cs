/*
 * Lets a behavior tree reach skill logic through delegates that another component assigns. Each
 * wrapper calls its delegate when one is set and otherwise returns a fixed default.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube
{
    public class AIFunctionAgent : MonoBehaviour
    {
        public Func<string, bool> f_canUseSkill = null;

        public Func<string, TaskStatus> f_useSkill = null;

        public Func<TaskStatus> f_randomRestCooldown = null;

        public Action<string> f_skillInterrupted = null;
        
        public bool CanUseSkill(string skillId)
        {
            // With no delegate assigned, no skill is ever reported usable.
            bool canUse = false;
            if (f_canUseSkill != null)
                canUse = f_canUseSkill(skillId);

            return canUse;
        }

        public TaskStatus UseSkill(string skillId)
        {
            // With no delegate, the task reports Success so the tree moves on instead of stalling.
            TaskStatus status = TaskStatus.Success;
            if (f_useSkill != null)
                status = f_useSkill(skillId);

            return status;
        }

        public TaskStatus RandomResetCooldown()
        {
            TaskStatus status = TaskStatus.Success;
            if (f_randomRestCooldown != null)
                status = f_randomRestCooldown();

            return status;
        }
    }
}
