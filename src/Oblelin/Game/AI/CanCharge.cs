/*
 * Behavior-tree condition that succeeds only when the agent may start a charge at its shared
 * target. OnUpdate runs its checks in order and fails at the first one that does not hold. A
 * target must be set, and the shared cooldown must be zero or less. The share of Charger creatures
 * already doing the charge action must be below the cap. The target must lie inside the min/max
 * distance band, and a navmesh ray toward the target must not stop short of the minimum charge
 * length.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using BehaviorDesigner.Runtime.Tasks;

namespace Oblelin.Game.AI
{
    public class CanCharge : Conditional
    {
        [SerializeField]
        private SharedTransform m_target;
        [SerializeField]
        private SharedFloat m_minDistanceToTarget = 4f;
        [SerializeField]
        private SharedFloat m_maxDistanceToTarget = 10f;
        [SerializeField]
        private SharedFloat m_chargeMinDistance = 5f;
        [SerializeField]
        private SharedFloat m_chargeDistance = 10f;
        [SerializeField]
        private SharedFloat m_chargeCooldown;
        [SerializeField]
        private SharedFloat m_maxChargePercent = 0.34f;
        [SerializeField]
        private LayerMask m_checkLayerMask;
        [SerializeField]
        private float m_wallSafeOffset = 2f;
        [SerializeField]
        private float m_sphereCastRadius = 0.2f;
        [SerializeField, BitMask]
        private CreatureActionType m_chargeAction;

        public override TaskStatus OnUpdate()
        {
            if(m_target.Value == null)
            {
                return TaskStatus.Failure;
            }

            if (m_chargeCooldown.Value > 0)
            {
                return TaskStatus.Failure;
            }

            // Example with the default cap of 0.34: if 1 of 3 Chargers is in the charge action,
            // 1/3 ≈ 0.333 passes; if 2 of 3 are, 0.667 fails.
            if ((float)CombatManager.Instance.GetCurrentActionCount(m_chargeAction)
                / (float)CombatManager.Instance.GetCreatureCount(AIArchetype.Charger) >= m_maxChargePercent.Value)
            {
                return TaskStatus.Failure;
            }

            var distVec = m_target.Value.position - transform.position;
            var distSqr = distVec.sqrMagnitude;
            // Squared lengths are compared, so no square root is needed. With the defaults 4 and
            // 10, a target 3 units away (9 < 16) fails.
            if (distSqr < m_minDistanceToTarget.Value * m_minDistanceToTarget.Value || distSqr > m_maxDistanceToTarget.Value * m_maxDistanceToTarget.Value)
            {
                return TaskStatus.Failure;
            }

            if(NavMesh.Raycast(transform.position, transform.position + distVec.normalized * m_chargeDistance.Value, out var hitInfo, NavMesh.AllAreas))
            {
                // The wall offset shortens the free run. With the defaults, a navmesh edge hit at
                // 6 units leaves 4, which is below the 5-unit minimum, so the charge is refused.
                // No hit means the full charge distance is open.
                if(hitInfo.distance - m_wallSafeOffset < m_chargeMinDistance.Value)
                {
                    return TaskStatus.Failure;
                }                
            }

            return TaskStatus.Success;
        }
    }
}
