/*
 * Action that asks the worm to switch to a configured state when it starts. It then keeps running
 * until the worm reports that state, and can turn toward the target meanwhile.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using Oblelin.Game.Combat;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;

namespace Oblelin.Game.AI
{
    public class SetWormState : CharacterAction<WormAnomalyLogic>
    {
        [SerializeField]
        private WormAnomalyLogic.WormState m_state;
        [SerializeField]
        private float m_angularSpeed = 720f;
        [SerializeField]
        private bool m_rotateTowardTarget;
        [SerializeField]
        private SharedTransform m_target;

        public override void OnStart()
        {
            base.OnStart();
            // The request is sent only here. OnUpdate just polls Character.State and returns
            // Running while the worm has not reached the requested state.
            Character.SetWormState(m_state);
        }

        public override TaskStatus OnUpdate()
        {
            if (m_rotateTowardTarget && m_target.Value != null)
            {
                var dir = Vector3Extensions.XZ(m_target.Value.position - transform.position).normalized;
                // The turn is capped at m_angularSpeed degrees per second (720 by default) and
                // stays in the horizontal plane.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * m_angularSpeed);
            }

            if (Character.State != m_state)
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }
    }
}
