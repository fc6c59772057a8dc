/*
 * Wandering action whose center and radius come from a WanderZone. The zone is the shared one, or,
 * if that is unset at awake, the nearest WanderZone on this object or its parents. Updates fail
 * while no zone is available; otherwise the base wander logic runs.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using BehaviorDesigner.Runtime.Tasks;

namespace Oblelin.Game.AI
{
    [TaskCategory("Movement")]
    public class Wander : AbstractWander
    {
        [SerializeField]
        private SharedWanderZone m_wanderZone;
        [SerializeField]
        private float m_radius;

        protected override Vector3 WanderCenter { get => m_wanderZone.Value.transform.position; }
        protected override float WanderRadius { get => m_wanderZone.Value.Radius; }

        public override void OnAwake()
        {
            base.OnAwake();

            if (m_wanderZone.Value == null)
            {
                m_wanderZone.Value = transform.GetComponentInParent<WanderZone>();
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (!m_wanderZone.Value)
            {
                return TaskStatus.Failure;
            }

            return base.OnUpdate();
        }
    }
}
