/*
 * Behavior-tree condition that succeeds when the shared cooldown has run out, a target is set, the
 * target lies inside the min/max distance band, and the navmesh is open for the needed distance
 * from the agent toward the target.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using BehaviorDesigner.Runtime.Tasks;

namespace Oblelin.Game.AI
{
    public class CanMudShake : Conditional
    {
        [SerializeField]
        private SharedTransform m_target;
        [SerializeField]
        private SharedFloat m_minDistanceToTarget;
        [SerializeField]
        private SharedFloat m_maxDistanceToTarget;
        [SerializeField]
        private SharedFloat m_neededDistance = 4f;
        [SerializeField]
        private SharedFloat m_cooldown;

        public override TaskStatus OnUpdate()
        {
            if (m_cooldown.Value > 0)
            {
                return TaskStatus.Failure;
            }

            if (m_target.Value == null)
            {
                return TaskStatus.Failure;
            }
        
            var distVec = m_target.Value.position - transform.position;
            var distSqr = distVec.sqrMagnitude;
            // The squares of the limits are compared with the squared distance, which avoids a
            // square root.
            if (distSqr < m_minDistanceToTarget.Value * m_minDistanceToTarget.Value || distSqr > m_maxDistanceToTarget.Value * m_maxDistanceToTarget.Value)
            {
                return TaskStatus.Failure;
            }
        
            // NavMesh.Raycast returns true when the ray is cut short by a navmesh edge. Any such
            // hit within the needed distance, 4 units by default, fails the check wherever it
            // lands.
            if(NavMesh.Raycast(transform.position, transform.position + distVec.normalized * m_neededDistance.Value, out var hitInfo, NavMesh.AllAreas))
            {
                return TaskStatus.Failure;
            }
        
            return TaskStatus.Success;
        }
    }
}
