/*
 * Turns the berserker toward its target and then runs a headbutt through its weapon. Until the
 * headbutt starts, each update calls RotateToTargetRM with m_minLookAt. While that returns false,
 * the task keeps running if the target is within m_cancelDistance and fails beyond it. After the
 * start, each update holds the target rotation and ticks the weapon with empty input. The task
 * succeeds when the weapon stops attacking or the target is gone.
 */
using Oblelin.Game.Combat;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Berserker")]
    public class BerserkerHeadbuttAttack : WeaponAttack<BerserkerWeapon, BerserkerCharacterLogic>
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
                    // Squared lengths are compared, so a cancel distance of 10 keeps waiting only
                    // while the squared distance is below 100.
                    if ((Target.position - transform.position).sqrMagnitude < m_cancelDistance * m_cancelDistance)
                    {
                        return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
                    }
                    
                    return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
                }
                
                Character.StartHeadbutt();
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
