/*
 * Conditional that succeeds when the target's position is within 1 unit of NavMesh of any area
 * except area 1.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    [TaskCategory("Target Selection")]
    public class IsOnNavmesh : Conditional
    {
        [SerializeField]
        private SharedTransform m_targetTransform;
        private int m_areaMask;
        private const int NON_WALKABLE_AREA_INDEX = 1;

        public override void OnAwake()
        {
            // All area bits are set except bit 1, so NavMesh.SamplePosition ignores that area.
            m_areaMask = ~(1 << NON_WALKABLE_AREA_INDEX);
        }


        public override TaskStatus OnUpdate()
        {
            if (m_targetTransform.Value == null) return TaskStatus.Failure;

            // 1f is the maximum search distance from the target's position.
            if (NavMesh.SamplePosition(m_targetTransform.Value.position, out NavMeshHit hit, 1f, m_areaMask))
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }
    }
}
