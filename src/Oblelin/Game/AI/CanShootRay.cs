/*
 * Behavior-tree condition that succeeds only when three tests pass. A target must exist, the
 * global count of the configured creature action must not exceed a limit, and the target must lie
 * inside a distance band.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class CanShootRay : BehaviorDesigner.Runtime.Tasks.Conditional
    {
        [SerializeField] private BehaviorDesigner.Runtime.SharedTransform m_target;
        [SerializeField] private BehaviorDesigner.Runtime.SharedFloat m_maxDistance;
        [SerializeField] private BehaviorDesigner.Runtime.SharedFloat m_minDistance;
        [SerializeField, BitMask] private CreatureActionType m_action = CreatureActionType.NONE;
        [SerializeField] private BehaviorDesigner.Runtime.SharedInt m_maxActionCount;
        
        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            if (m_target.Value == null)
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
            
            // The test is strictly greater, so a count equal to m_maxActionCount still passes.
            // Example: a max of 2 allows a current count of 2 and rejects 3.
            if (CombatManager.Instance.GetCurrentActionCount(m_action) > m_maxActionCount.Value)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
            }
            
            // distance holds the squared distance, so both bounds are squared too. Example: min 3
            // and max 10 accept squared values from 9 to 100 inclusive.
            float distance = (transform.position - m_target.Value.position).sqrMagnitude;
            if (distance > m_maxDistance.Value * m_maxDistance.Value || distance < m_minDistance.Value * m_minDistance.Value)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
            }
            
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
        }
    }
}
