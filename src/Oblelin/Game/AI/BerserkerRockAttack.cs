/*
 * Turns the berserker toward its target and then throws a rock at it. Until the throw starts, each
 * update calls RotateToTargetRM with m_minLookAt. While that returns false, the task keeps running
 * inside m_cancelDistance and fails beyond it. Afterwards each update holds the target rotation
 * and ticks the weapon with empty input. It succeeds when the weapon stops attacking or the target
 * is lost.
 */
using Oblelin.Game.Combat;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Berserker")]
    public class BerserkerRockAttack : WeaponAttack<BerserkerWeapon, BerserkerCharacterLogic>
    {
        [SerializeField] private float m_minLookAt = 5f;

        private bool m_attackStarted;

        public override void OnStart()
        {
            base.OnStart();
            m_attackStarted = false;
        }

        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            if (Target == null)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
            }

            if (!m_attackStarted)
            {
                if (!RotateToTargetRM(m_minLookAt))
                {
                    // The check uses squared distances. Example: a cancel distance of 8 keeps
                    // waiting while the squared distance is under 64.
                    if ((Target.position - transform.position).sqrMagnitude < m_cancelDistance * m_cancelDistance)
                    {
                        return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
                    }
                    
                    return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
                }

                // RockTarget is set before ThrowRock is called, so it holds this run's target when
                // the throw starts.
                Character.RockTarget = Target;
                Character.ThrowRock();
                m_attackStarted = true;
            }

            MovementLogic.SetTargetRotation();
            
            Character.UpdateWeapon(global::Game.Combat.Scripts.Weapons_New.WeaponInputData.EMPTY);
            
            if (!Weapon.Attacking)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
            }

            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
        }
    }
}
