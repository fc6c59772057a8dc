/*
 * A condition that picks the nearest reachable creature built from a given entity config and
 * stores it in shared transform and game-object variables. It lists the matching entities from the
 * ECS into a temporary native array. It then rejects the agent itself, the last target, creatures
 * whose threat manager reports them threatened, creatures beyond the max distance, creatures doing
 * a disallowed action, and creatures without a complete navmesh path. The shared outputs are
 * written only on success, so a failure leaves earlier values in place.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    public class FindCreature : Conditional
    {
        [SerializeField]
        private AICharacterEntityConfig m_config = null;
        [SerializeField]
        private SharedTransform m_targetTransform;
        [SerializeField]
        private SharedGameObject m_targetGameObject;
        [SerializeField]
        private SharedTransform m_lastTarget;
        [SerializeField]
        private SharedFloat m_maxDistance;
        [BitMask]
        [SerializeField]
        private CreatureActionType m_allowedActions = CreatureActionType.EVERYTHING;

        public override TaskStatus OnUpdate()
        {
            // The using declaration disposes the Temp-allocated array when the method returns, on
            // every exit path.
            using var all = ECS.GetEntitiesByConfig(m_config, Allocator.Temp);
            
            if (all.Length == 0)
            {
                return TaskStatus.Failure;
            }

            Transform localTarget = null;
            GameObject localTargetGo = null;
            float targetDistance = float.PositiveInfinity;

            // Distances are compared squared to avoid square roots; a max distance of 5 gives a
            // limit of 25.
            float maxDist = m_maxDistance.Value * m_maxDistance.Value;
            
            for (int i = 0; i < all.Length; i++)
            {
                UnityInstanceComponent uic = ECS.GetObject<UnityInstanceComponent>(all[i]);

                Transform trans = uic.Instance.transform;

                if (trans == transform)
                {
                    // Cannot target ourself
                    continue;
                }

                // Skipping the previous target makes repeated runs pick a different creature when
                // another one qualifies.
                if (m_lastTarget.Value == trans)
                {
                    continue;
                }

                var threatManager = uic.Instance.GetComponent<ThreatManager>();

                if (threatManager.Threatened)
                {
                    continue;
                }

                float distance = Vector3.SqrMagnitude(transform.position - trans.transform.position);

                if (distance > maxDist)
                {
                    continue;
                }
                
                CreatureActionType currentAction = MonoSingleton<CombatManager>.Instance.GetCurrentAction(trans);

                // Candidates no closer than the best one so far are dropped before the more
                // expensive path query below.
                if (distance >= targetDistance)
                {
                    continue;
                }
                
                // A creature doing nothing is always allowed; otherwise its current action must be
                // in the allowed mask.
                if (currentAction != CreatureActionType.NONE && !m_allowedActions.Contains(currentAction))
                {
                    continue;
                }
                
                NavMeshPath path = new NavMeshPath();
                    
                // Paths that fail or are only partial are rejected, so only fully reachable
                // creatures can be chosen.
                if (!NavMesh.CalculatePath(transform.position, trans.position, NavMesh.AllAreas, path) ||
                    path.status != NavMeshPathStatus.PathComplete)
                {
                    continue;
                }
                
                localTarget = trans;
                localTargetGo = trans.gameObject;
                // The best distance is updated only after every filter passes, so a later
                // candidate must beat one that is fully valid.
                targetDistance = distance;
            }

            if (localTargetGo == null)
            {
                return TaskStatus.Failure;
            }
            
            m_targetGameObject.Value = localTargetGo;
            m_targetTransform.Value = localTarget;

            return TaskStatus.Success;
        }
    }
}
