/*
 * Lets animation root motion move the creature while a NavMeshAgent plans the path. Move sets the
 * agent's speed for walking or running, updates the animation logic, and steers with the agent,
 * manual or root-motion velocity. In OnAnimatorMove the animator's motion is fed back as the
 * agent's velocity so path following matches the animation; while interacting, the transform
 * copies the animator root outright. Turning is handed to the animation logic, which turns the
 * requested angle into animator parameters.
 */
using UnityEngine;
using UnityEngine.AI;
using Oblelin.Engine;

namespace Oblelin.Game.AI
{
    public class RootMotionAIMovementLogic : AIMovementLogic
    {
        const float NAVMESH_SAMPLE_DISTANCE = 1;

        [SerializeField]
        protected float m_runSpeed = 7;
        [SerializeField]
        protected float m_walkSpeed = 1;

        private bool m_interacting;

        #region PROP
        public Vector3 RootVelocity
        {
            get
            {
                // Zero when deltaTime is 0, such as on a paused frame, which avoids a division by
                // zero.
                return Time.deltaTime != 0 ? m_animator.deltaPosition / Time.deltaTime : Vector3.zero;
            }
        }

        public float RunSpeed
        {
            get
            {
                return m_runSpeed;
            }
        }

        public float WalkSpeed
        {
            get
            {
                return m_walkSpeed;
            }
        }

        public bool IsInteracting
        {
            get
            {
                return m_interacting;
            }

            set
            {
                m_interacting = value;
                if (value)
                {
                    // Stops agent that is winding up before warping it
                    // This is needed for lighting enemy's AI trigger to be ignored before spawning
                    m_agent.Warp(transform.position);
                }
                // With updatePosition off, the agent no longer moves the transform, leaving
                // OnAnimatorMove to place it from the animator root.
                m_agent.updatePosition = !m_interacting;
            }
        }

        public override bool FollowNavmesh {
            get
            {
                return m_followNavmesh;
            }
            set
            {
                // While on an off-mesh link, the request is only stored in m_resumeOnLinkEnd and
                // the agent is left as it is.
                if (OnLink)
                {
                    m_resumeOnLinkEnd = value;
                }
                else
                {
                    m_followNavmesh = value;

                    if (value)
                    {
                        if (m_agent.isOnNavMesh)
                        {
                            m_agent.isStopped = false;
                            // Seeding the agent with the current root velocity keeps it from
                            // restarting at zero speed.
                            m_agent.velocity = RootVelocity;
                            m_agent.autoRepath = true;
                        }
                    }
                    else if (m_agent.isOnNavMesh)
                    {
                        m_agent.velocity = Vector3.zero;
                        m_agent.isStopped = true;
                        m_agent.autoRepath = false;
                    }
                }
            }
        }

        #endregion

        public override void Move(Vector2 input)
        {
            m_animationLogic.Move(input);

            if (Run)
            {
                m_agent.speed = m_runSpeed;
            }
            else
            {
                m_agent.speed = m_walkSpeed;
            }

            if (FollowNavmesh)
            {
                m_steeringLogic.Steer(m_agent.velocity.ToVector2XZ());
            }
            else
            {
                if(ManualInput.sqrMagnitude > 0)
                {
                    m_steeringLogic.Steer(new Vector2(ManualInput.x, ManualInput.z));
                }
                else
                {
                    m_steeringLogic.Steer(new Vector2(RootVelocity.x, RootVelocity.z));
                }
            }
        }

        /// <summary>
        /// Unity calls this in place of its own root motion step, so the animation moves the
        /// transform only where this code does so.
        /// </summary>
        void OnAnimatorMove()
        {
            if (IsInteracting)
            {
                transform.rotation = m_animator.rootRotation;
                transform.position = m_animator.rootPosition;
            }
            else
            {
                if (m_animationLogic.HasTurnAnimations && UpdateRotation)
                {
                    transform.rotation = m_animator.rootRotation;
                }

                // Clamped to Time.maximumDeltaTime so a long frame cannot produce an oversized
                // velocity; a zero-length frame gives zero velocity.
                float deltaTime = Mathf.Clamp(Time.deltaTime, 0, Time.maximumDeltaTime);
                Vector3 velocity = deltaTime > 0 ? m_animator.deltaPosition / deltaTime : Vector3.zero;

                if (!OnLink)
                {
                    // Skipped while on a link, leaving the agent's velocity untouched there.
                    m_agent.velocity = velocity;
                }

                if (!m_animationLogic.HasTurnAnimations)
                {
                    Vector3 dir;
                    if (FollowNavmesh)
                    {
                        // Without turn animations, the body is turned here toward the agent's
                        // desired velocity or the manual input, limited by angular speed; for
                        // example, 120 degrees per second over 0.02 s is 2.4 degrees.
                        dir = m_agent.desiredVelocity.XZ().normalized;
                    }
                    else
                    {
                        dir = ManualInput.XZ().normalized;
                    }

                    if (dir.sqrMagnitude > 0)
                    {
                        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), m_agent.angularSpeed * deltaTime);
                    }
                }
            }

            // Runs on every animator move, whether interacting or not.
            ApplyCollisions(Time.deltaTime);
        }

        public override void SetDirection(Vector3 dir)
        {
            m_animationLogic.SetDirection(dir);
        }

        public override void SetTargetDirection(Vector3 dir, bool lerp = true)
        {
            if (dir.sqrMagnitude > 0)
            {
                // Passes a signed angle around the up axis, so SetRotation gets the side of the turn.
                float signedAngle = Vector3.SignedAngle(transform.forward, dir, Vector3.up);
                m_animationLogic.SetRotation(signedAngle, lerp);
            }
        }

        public override void RotateToTargetWithSource(Transform sourceTransform, Vector3 targetPos, bool lerp = true)
        {
            Vector3 dir = targetPos - sourceTransform.position;
            if (dir.sqrMagnitude > 0)
            {
                // Measured from the source's forward rather than this creature's, so the creature
                // takes the turn the source would need.
                float signedAngle = Vector3.SignedAngle(sourceTransform.forward, dir, Vector3.up);
                m_animationLogic.SetRotation(signedAngle, lerp);
            }
        }

        public override void SetTargetRotation(float angle, bool lerp = true)
        {
            m_animationLogic.SetRotation(angle, lerp);
        }

        void ApplyRootMotion()
        {
            // root motion has not full control when not using turn animations
            if (UpdateRotation && !m_animationLogic.HasTurnAnimations)
            {
                if (ManualInput.sqrMagnitude > 0)
                {
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(ManualInput.XZ()), m_agent.angularSpeed * Time.deltaTime);
                }
            }

            if (UpdatePosition)
            {
                float deltaTime = Mathf.Clamp(Time.deltaTime, 0, Time.maximumDeltaTime);

                // Split root motion into steps of about a fixed timestep each
                int iterations = (int)Mathf.Max(1, deltaTime / Time.fixedDeltaTime);
                float iterationDeltaTime = deltaTime / iterations;
                Vector3 deltaPosition = m_animator.deltaPosition / iterations;

                for (int i = 0; i < iterations; i++)
                {
                    // Each step advances by its share of the animator's delta, so the steps
                    // together cover the whole frame's root motion.
                    Vector3 newPosition = transform.position + deltaPosition;

                    // cannot allow to take it through navmesh as it could put the agent in a bad state
                    if (NavMesh.SamplePosition(newPosition, out NavMeshHit hit, NAVMESH_SAMPLE_DISTANCE, NavMesh.AllAreas))
                    {
                        // allow height change to follow root motion movement
                        newPosition.y = hit.position.y;
                    }

                    // When no navmesh point lies within one unit, the height from root motion is
                    // kept unchanged.
                    transform.position = newPosition;
                    ApplyCollisions(iterationDeltaTime);
                }

                // in order for agent to not detect a high speed in transform, update navmesh position accordingly;
                // this way transform merely reacts to navmesh position
                if(!OnLink)
                {
                    m_agent.nextPosition = transform.position;
                }
            }
        }
    }
}
