/*
 * Behavior-tree action that steers a creature without navmesh pathing, by writing a flat
 * unit-length direction into ManualInput each frame. The destination is either a fixed shared
 * position or a transform, as chosen by m_targetType.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class ManualMove : Action
    {
        public enum TargetType
        {
            Position,
            Transform
        }

        [SerializeField] TargetType m_targetType;
        [SerializeField] SharedAIMovementLogic m_movementLogic;
        [SerializeField] SharedBool m_run;
        [SerializeField] float m_stopDistance;
        [SerializeField] SharedVector3 m_destination;
        [SerializeField] SharedTransform m_target;

        public override void OnStart()
        {
            base.OnStart();
            m_movementLogic.Value.FollowNavmesh = false;
            m_movementLogic.Value.Run = m_run.Value;
        }

        public override TaskStatus OnUpdate()
        {
            // In Transform mode the target's position is re-read every frame, so a moving target
            // is followed.
            Vector3 destination = m_targetType == TargetType.Position ? m_destination.Value : m_target.Value.position;

            if (Vector3.SqrMagnitude(transform.position - destination) <= m_stopDistance)
            {
                return TaskStatus.Success;
            }

            else
            {
                Vector3 direction = destination - transform.position;

                // Height is dropped so the input stays on the horizontal plane.
                direction.y = 0;

                m_movementLogic.Value.ManualInput = direction.normalized;

                return TaskStatus.Running;
            }

        }

        public override void OnEnd()
        {
            // Zeroing the input on end keeps the creature from drifting on in its last direction.
            m_movementLogic.Value.ManualInput = Vector3.zero;
        }
    }
}
