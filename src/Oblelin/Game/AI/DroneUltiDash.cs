/*
 * Behavior-tree task that picks a random NavMesh point around the target and moves the drone there
 * at dash speed while turning it toward the target. On the first update it samples a ring between
 * m_minRange and m_maxRange around the target in three tries. The first try uses a wide sector
 * centred on the heading from the drone to the target, and the other two use narrow sectors turned
 * 90 degrees to either side. The first point that snaps to the NavMesh and has a clear NavMesh
 * line from the drone is stored in m_dst, and Character.StartDash runs once at that moment. If no
 * try succeeds, the task fails without moving.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;
using Oblelin.Engine;
using BehaviorDesigner.Runtime;
using Oblelin.Game.AI;
using Game.General.Scripts.RandomUtils;

namespace Oblelin.Game.AI
{
    [TaskCategory("Drone Anomaly")]
    public class DroneUltiDash : CharacterAction<DroneAnomalyLogic>
    {
        /// <summary>
        /// Units per second. Each frame moves at most deltaTime times this value.
        /// </summary>
        [SerializeField]
        private SharedFloat m_dashSpeed = 20;
        /// <summary>
        /// Full width in degrees of the first sector, with half of it on each side of the heading.
        /// With 180, the sector spans 90 degrees either way.
        /// </summary>
        [SerializeField]
        private SharedFloat m_angleRangeA = 180;
        [SerializeField]
        private SharedFloat m_angleRangeB = 45;
        [SerializeField]
        private SharedFloat m_minRange = 5;
        [SerializeField]
        private SharedFloat m_maxRange = 8f ;
        [SerializeField]
        private SharedFloat m_minDashDistance = 4;
        /// <summary>
        /// Search radius used to snap a sampled point onto the NavMesh.
        /// </summary>
        [SerializeField]
        private float m_navmeshMaxRadius = 3;
        [SerializeField]
        private float m_rotationSpeed = 500;
        /// <summary>
        /// Once the drone is within this distance of m_dst, the dash counts as finished.
        /// </summary>
        [SerializeField]
        private float m_stopDistance = 0.1f;
        [SerializeField]
        private SharedTransform m_target;

        NavMeshAgent m_agent;
        Vector3 m_dst;
        /// <summary>
        /// Set once a destination is chosen, so later frames only move toward m_dst.
        /// </summary>
        bool m_dashed = false;
        NavMeshQueryFilter m_queryFilter;

        public override void OnAwake()
        {
            base.OnAwake();
            m_agent = GetComponent<NavMeshAgent>();
            m_queryFilter = new NavMeshQueryFilter()
            {
                agentTypeID = m_agent.agentTypeID,
                areaMask = NavMesh.AllAreas,
            };
        }

        public override void OnStart()
        {
            base.OnStart();
            // The agent is stopped and does not rotate, because motion comes from Move and facing
            // comes from this task.
            m_agent.isStopped = true;
            m_agent.updateRotation = false;
            m_dashed = false;
        }

        bool GetPointInRangeA(Vector3 dirToTarget, out Vector3 dst)
        {
            Quaternion dashDir = Quaternion.LookRotation(dirToTarget);
            // For example, a heading yaw of 30 with a range of 180 gives -60 to 120 degrees, which
            // is converted to radians for the ring sampler.
            float angleOffsetBegin = dashDir.eulerAngles.y - (m_angleRangeA.Value * 0.5f);
            float angleOffsetEnd = dashDir.eulerAngles.y + (m_angleRangeA.Value * 0.5f);
            var dashOffset = RandomVector2Utils.RandomInsideCircularRingOrthoZForward(m_minRange.Value, m_maxRange.Value, angleOffsetBegin * Mathf.Deg2Rad, angleOffsetEnd * Mathf.Deg2Rad);

            return IsValidDashPosition(dashOffset + m_target.Value.position, out dst);
        }

        bool GetPointInRangeB(Vector3 dirToTarget, out Vector3 dst, bool firstHalf)
        {
            Quaternion dashDir = Quaternion.LookRotation(dirToTarget);
            if(firstHalf)
            {
                // Turning the heading by +90 or -90 degrees of yaw centres the narrow sector on
                // one side of the drone.
                dashDir *= Quaternion.Euler(0, 90, 0);
            }
            else
            {
                dashDir *= Quaternion.Euler(0, -90, 0);
            }
            float angleOffsetBegin = dashDir.eulerAngles.y - (m_angleRangeB.Value * 0.5f);
            float angleOffsetEnd = dashDir.eulerAngles.y + (m_angleRangeB.Value * 0.5f);
            var dashOffset = RandomVector2Utils.RandomInsideCircularRingOrthoZForward(m_minRange.Value, m_maxRange.Value, angleOffsetBegin * Mathf.Deg2Rad, angleOffsetEnd * Mathf.Deg2Rad);

            return IsValidDashPosition(dashOffset + m_target.Value.position, out dst);
        }

        /// <summary>
        /// A candidate passes only if it lies within m_navmeshMaxRadius of the NavMesh and a
        /// NavMesh raycast from the drone to the raw point hits no edge. On success the snapped
        /// point is returned; on failure it returns zero.
        /// </summary>
        bool IsValidDashPosition(Vector3 dst, out Vector3 navmeshPos)
        {
            navmeshPos = Vector3.zero;
            if (NavMesh.SamplePosition(dst, out NavMeshHit hitInfo, m_navmeshMaxRadius, m_queryFilter) == false)
                return false;

            if (NavMesh.Raycast(transform.position, dst, out NavMeshHit navHit, m_agent.areaMask))
                return false;

            navmeshPos = hitInfo.position;     
            return true;
        }

        bool GetDashDestination(out Vector3 dashPosition)
        {
            // The heading is flattened to XZ so the sectors lie on the horizontal plane.
            var dirToTarget = (m_target.Value.position - transform.position).XZ().normalized;

            if (GetPointInRangeA(dirToTarget, out dashPosition))
                return true;

            // The -90 side is tried before the +90 side.
            if (GetPointInRangeB(dirToTarget, out dashPosition, false))
                return true;

            if (GetPointInRangeB(dirToTarget, out dashPosition, true))
                return true;

            dashPosition = Vector3.zero;
            return false;
        }

        public override TaskStatus OnUpdate()
        {
            if (m_target.Value == null)
                return TaskStatus.Success;

            if (!m_dashed)
            {
                // The destination is chosen once per run. If the choice fails, the task returns
                // here before StartDash.
                if (!GetDashDestination(out m_dst))
                    return TaskStatus.Failure;

                m_dashed = true;
                Character.StartDash();
            }

            var dst = m_dst - transform.position;
            var dstMagnitude = dst.magnitude;
            if (dstMagnitude > m_stopDistance)
            {
                var dir = (m_target.Value.position - transform.position).XZ();
                // The step is min(deltaTime * speed, remaining), so the last step lands on m_dst
                // instead of overshooting. For example, at speed 20 and 0.02 s a frame it moves
                // 0.4 units unless less distance remains.
                if (dstMagnitude > 0)
                    m_agent.Move(dst/ dstMagnitude * Mathf.Min(Time.deltaTime * m_dashSpeed.Value, dstMagnitude));

                // The drone faces the target, not the dash direction.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), m_rotationSpeed * Time.deltaTime);
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            Character.EndDash();
            // Only rotation is handed back here; the agent stays stopped.
            m_agent.updateRotation = true;
        }
    }
}
