/*
 * Moves a shell creature straight toward a transform or an attack slot by writing its transform
 * directly, while its navmesh agent stops driving position and its steering uses an underground
 * collision mask. OnAwake remembers the steering's original collision layer. OnStart swaps in the
 * underground mask, enables tailing and detaches the agent from the position, and OnEnd reverses
 * each of these steps. OnUpdate walks toward the target and drains energy, ending when energy runs
 * out or the target comes within the stop distance.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    [TaskCategory( "Creatures/Shell" )]
    public class MoveUnderGround : CharacterAction<ShellCharacterLogic>
    {
        public enum TargetType
        {
            Transform,
            AttackSlot
        }

        /// <summary>
        /// Selects which of the two shared fields below supplies the destination; the other one is
        /// ignored.
        /// </summary>
        [SerializeField] private TargetType m_targetType = default;
        [SerializeField] private SharedTransform m_target = default;
        [SerializeField] private SharedAttackSlot m_attackSlot = default;
        [SerializeField] private float m_stopDistance = 4;
        [SerializeField] private float m_speed = 3;
        [SerializeField] private float m_areaSampleRadius = 5;
        /// <summary>
        /// Drained by m_energyCost per second of movement; for example 10 energy at a cost of 2
        /// lasts 5 seconds before the task succeeds.
        /// </summary>
        [SerializeField] private SharedFloat m_energy = default;
        [SerializeField] private SharedFloat m_energyCost = default;

        [BitMask, SerializeField] private CollisionBitMask m_undegroundBitMask = default;
        /// <summary>
        /// Steering collision layer captured in OnAwake so OnEnd can restore it after the
        /// underground mask.
        /// </summary>
        private CollisionBitMask m_collisionLayer = default;

        public override void OnAwake()
        {
            base.OnAwake();
            m_collisionLayer = Character.MovementLogic.SteeringLogic.CollisionLayer;
        }

        public override void OnStart()
        {
            base.OnStart();
            Character.EnableTailing();
            Character.MovementLogic.SteeringLogic.CollisionLayer = m_undegroundBitMask;
            // The task moves the transform itself, so the agent must stop writing position or it
            // would pull the creature back every frame.
            Character.MovementLogic.Agent.updatePosition = false;
        }

        public override TaskStatus OnUpdate()
        {
            if( ( m_targetType == TargetType.Transform && m_target.Value == null ) ||
                ( m_targetType == TargetType.AttackSlot && m_attackSlot.Value == null ) )
            {
                return TaskStatus.Failure;
            }

            Vector3 pos;
            if( m_targetType == TargetType.Transform )
            {
                pos = m_target.Value.position;
            }
            else
            {
                pos = m_attackSlot.Value.Position;
            }

            // Sample the target position on the navmesh, in case of a destructible it sits a little above the navmesh.
            if( NavMesh.SamplePosition( pos, out var hit, m_areaSampleRadius, NavMesh.AllAreas ) )
            {
                pos = hit.position;
            }

            // Flattening keeps the creature at its current height and makes the facing below a
            // pure yaw.
            Vector3 dir = pos - transform.position;
            dir.y = 0;

            transform.position += dir.normalized * m_speed * Time.deltaTime;
            // Distance is measured from the position before this frame's step.
            float sqrDist = dir.sqrMagnitude;

            if( sqrDist > 0 )
            {
                transform.rotation = Quaternion.LookRotation( dir );
            }

            m_energy.Value -= m_energyCost.Value * Time.deltaTime;
            if( m_energy.Value <= 0 )
            {
                m_energy.Value = 0;
                return TaskStatus.Success;
            }

            // Compared as squares: a stop distance of 4 ends the task once sqrDist is 16 or less.
            if( sqrDist <= m_stopDistance * m_stopDistance )
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            base.OnEnd();

            Character.DisableTailing();
            Character.MovementLogic.SteeringLogic.CollisionLayer = m_collisionLayer;
            // The agent's internal position went stale while updatePosition was off, so it is
            // warped to where the transform ended up before it drives again.
            Character.MovementLogic.Agent.Warp( transform.position );
            Character.MovementLogic.Agent.updatePosition = true;
        }
    }
}
