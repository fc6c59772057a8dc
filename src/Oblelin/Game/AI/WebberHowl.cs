/*
 * Action that turns the Webber toward its target, triggers a howl once, and runs until the
 * animator reports that the attack is over. The m_howled flag, reset in OnStart, limits each run
 * to a single howl. OnEnd stops the howl when the task ends.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.General.Runtime.BitMasks;

namespace Oblelin.Game.AI
{
    [TaskCategory("Creatures/Webber")]
    public class WebberHowl : CharacterAction<WebberCharacterLogic>
    {
        [SerializeField]
        private SharedTransform m_target;
        [SerializeField]
        private float m_minAngle = 10;
        [SerializeField]
        private SharedFloat m_range;
        [SerializeField]
        private LayerMask m_creatureMask;
        [SerializeField, BitMask]
        private TargetBitMask m_creatureBitMask;

        private bool m_howled = false;

        public override void OnStart()
        {
            base.OnStart();
            m_howled = false;
        }

        private bool RotateTowardTarget()
        {
            var lookAtDir = m_target.Value.transform.position - transform.position;
            lookAtDir.y = 0;
            lookAtDir.Normalize();

            // FromToRotation from world forward to the flattened direction gives the yaw the
            // creature should reach. The movement logic is steered toward that direction, and the
            // angle between the current and wanted rotation decides readiness.
            var targetRot = Quaternion.FromToRotation(Vector3.forward, lookAtDir);
            Character.MovementLogic.SetDirection(lookAtDir);

            // The comparison is strict, so with the default 10 degrees an offset of exactly 10
            // keeps the task running.
            return Quaternion.Angle(transform.rotation, targetRot) < m_minAngle;
        }

        public override TaskStatus OnUpdate()
        {
            if (m_target.Value == null)
            {
                return TaskStatus.Failure;
            }

            if(!m_howled)
            {
                if(!RotateTowardTarget())
                {
                    return TaskStatus.Running;
                }
                // The howl fires only after the facing check passes; until then the task returns
                // Running without howling.
                Character.Howl(m_creatureMask, m_creatureBitMask, m_range.Value, m_target.Value);
                m_howled = true;
            }

            Character.MovementLogic.SetTargetRotation(0, true);

            if (!Character.Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH))
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }

        // Called when the task is over. Stop howling
        public override void OnEnd()
        {
            base.OnEnd();
            Character.StopHowl();
        }
    }
}
