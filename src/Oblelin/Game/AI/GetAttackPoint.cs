/*
 * A condition that finds a navmesh point beside the target for the agent to move to when
 * attacking. It fans rays across a horizontal arc in front of the agent and keeps only the rays
 * that hit the target. Each of those hit points is snapped onto the navmesh using the agent's area
 * mask. The point stored is the one from the nearest such hit.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    [TaskCategory("Target Selection")]
    public class GetAttackPoint : Conditional
    {
        [SerializeField] 
        private Vector3 m_offset = new Vector3(0, 0.5f, 0.75f);

        [SerializeField] 
        private float m_maxDistance = 3f;

        [SerializeField]
        private int m_numRays=5;

        [SerializeField]
        private float m_fieldOfView = 60f;
        
        [SerializeField]
        private SharedTransform m_target;
        [SerializeField]
        private SharedVector3 m_attackPoint;
        [SerializeField]
        private LayerMask m_layerMask;

        /// <summary>
        /// Radius within which NavMesh.SamplePosition looks for a navmesh point near a ray hit.
        /// </summary>
        private const float SAMPLE_RADIUS = 1f;

        private AIMovementLogic m_movementLogic = null;
        
        public override void OnAwake()
        {
            m_movementLogic = GetComponent<AIMovementLogic>();
        }

        public override TaskStatus OnUpdate()
        {
            // Angle step between rays. For example, 60 degrees over 5 rays gives 12 degrees, so
            // the rays sit at -30, -18, -6, 6 and 18, and the last ray stops one step short of
            // +30.
            float spacing = m_fieldOfView / (float) m_numRays;
            Vector3 forward = transform.forward;
            bool foundSpot = false;
            float closestDistance = float.PositiveInfinity;

            for (int i = 0; i < m_numRays; i++)
            {
                // Rotating forward about the world up axis keeps every ray level.
                var rotation =
                    Quaternion.AngleAxis(-(m_fieldOfView * 0.5f) + (i * spacing), Vector3.up) * forward;

                // Rays start at the agent, raised by the offset's y and pushed forward by its z;
                // the offset's x is not used.
                if (Physics.Raycast(
                        new Ray(transform.position + new Vector3(0f, m_offset.y, 0f) + (transform.forward * m_offset.z),
                            rotation), out RaycastHit hit, m_maxDistance, m_layerMask))
                {
                    // A hit on anything else, including something standing in front of the target,
                    // discards that ray.
                    if (hit.transform != m_target.Value)
                        continue;

                    if (NavMesh.SamplePosition(hit.point, out NavMeshHit samplePosition, SAMPLE_RADIUS,
                            m_movementLogic.Agent.areaMask))
                    {
                        // A spot counts as found even when it is not the nearest, while the attack
                        // point only takes the sample from the shortest hit.
                        foundSpot = true;

                        if(hit.distance < closestDistance)
                        {
                            closestDistance = hit.distance;
                            m_attackPoint.Value = samplePosition.position;
                        }
                    }
                }
            }

            // On failure the shared attack point keeps whatever value it had before.
            if (!foundSpot)
                return TaskStatus.Failure;

            return TaskStatus.Success;
        }
    }
}
