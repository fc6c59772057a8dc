/*
 * Action that shows the worm's warning circle at the shared radius and succeeds once the shared
 * duration has passed. OnEnd hides the circle when the task ends.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using Oblelin.Game.Combat;
using Game.Combat.Scripts.Weapons_New;
using Oblelin.Engine;
using BehaviorDesigner.Runtime.Tasks;

namespace Oblelin.Game.AI
{
    public class ShowWormWarning : CharacterAction<WormAnomalyLogic>
    {
        [SerializeField]
        private SharedTransform m_target;
        [SerializeField]
        private SharedFloat m_radius;
        [SerializeField]
        private SharedFloat m_duration;

        private float m_time;
        NonAllocRaycast NON_ALLOC_RAYCAST => NonAllocRaycast.DEFAULT;

        public override void OnStart()
        {
            base.OnStart();

            // The timer is reset on every start, so a reused task instance counts its duration
            // from zero each run.
            m_time = 0;
            Character.ShowWarningCircle(m_radius.Value);
        }

        public override TaskStatus OnUpdate()
        {
            // Elapsed time builds up from frame deltas; a duration of zero or less succeeds on the
            // first update.
            m_time += Time.deltaTime;
            if (m_time < m_duration.Value)
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
            base.OnEnd();

            Character.HideWarningCircle();
        }
    }
}
