/*
 * Moves and turns a creature on a flat plane. Move turns a world-space XZ input into a velocity
 * local to the creature and scales it by DefaultSpeed for the animation, while steering gets the
 * raw input before ApplyCollisions runs. The direction methods pass directions through XZ(), and
 * when lerping, each rotation method turns at most the agent's angular speed times the frame time.
 * Awake caches the animator, animation logic and steering components from this GameObject.
 */
using UnityEngine;
using UnityEngine.AI;
using Oblelin.Engine;

namespace Oblelin.Game.AI
{
    public class Free2DNavMeshMovementLogic : AIMovementLogic
    {
        public override bool FollowNavmesh {
            get
            {
                return m_followNavmesh;
            }
            set
            {
                m_followNavmesh = value;
                // isStopped is only touched while the agent is on a NavMesh, since Unity rejects
                // it otherwise; the flag itself is still stored.
                if (m_agent.isOnNavMesh)
                {
                    m_agent.isStopped = !m_followNavmesh;
                }
            }
        }

        public float DefaultSpeed { private get; set; }

        private void Awake()
        {
            m_animator = GetComponent<Animator>();
            m_animationLogic = GetComponent<AIAnimationLogic>();
            m_steeringLogic = GetComponent<SteeringLogic>();
            m_animator.updateMode = AnimatorUpdateMode.Normal;
        }

        public override void Move(Vector2 input)
        {
            Vector3 normalInput = new Vector3(input.x, 0, input.y);

            Vector3 normalizedVelocity = (Quaternion.Inverse(transform.rotation) * normalInput);
            // Example: input (0,2) with the creature yawed 90 degrees gives world (0,0,2) and
            // local (-2,0,0), so with DefaultSpeed 2 the animation gets (-1,0), a move to its
            // left. DefaultSpeed starts at 0, so it must be set before Move is called.
            Vector2 normalizedVelocity2D = new Vector2(normalizedVelocity.x, normalizedVelocity.z) / DefaultSpeed;

            m_animationLogic.Move(normalizedVelocity2D);
            m_steeringLogic.Steer(input);

            ApplyCollisions(Time.deltaTime);
        }

        public override void SetDirection(Vector3 dir)
        {
            dir = dir.XZ();
            // Zero-length directions are skipped, since LookRotation cannot build a facing from
            // them.
            if (dir.sqrMagnitude > 0)
            {
                transform.rotation = Quaternion.LookRotation(dir);
            }
        }

        public override void SetTargetDirection(Vector3 dir, bool lerp = true)
        {
            dir = dir.XZ();
            if (dir.sqrMagnitude > 0)
            {
                if (lerp)
                {
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), m_agent.angularSpeed * Time.deltaTime);
                }
                else
                {
                    transform.rotation = Quaternion.LookRotation(dir);
                }
            }
        }

        public override void RotateToTargetWithSource(Transform sourceTransform, Vector3 targetPos, bool lerp = true)
        {
            Vector3 dirXZ = (targetPos - sourceTransform.position).XZ();
            if (dirXZ.sqrMagnitude > 0)
            {
                Vector3 euler = sourceTransform.eulerAngles;
                // Only the source's yaw is kept, so its pitch and roll do not leak into the turn.
                Quaternion sourceRot = Quaternion.Euler(0, euler.y, 0);

                Quaternion dirRot;
                if (lerp)
                {
                    dirRot = Quaternion.RotateTowards(sourceRot, Quaternion.LookRotation(dirXZ), m_agent.angularSpeed * Time.deltaTime);
                }
                else
                {
                    dirRot = Quaternion.LookRotation(dirXZ);
                }

                // The turn from the source's heading to the target heading is applied in this
                // transform's local space; for an upright creature at yaw 30, a 90 degree turn
                // ends at yaw 120.
                Quaternion rot = Quaternion.Inverse(sourceRot) * dirRot;
                transform.rotation = transform.rotation * rot;
            }
        }

        public override void SetTargetRotation(float angle = 0f, bool lerp = true)
        {
            Vector3 dir = Quaternion.Euler(0, angle, 0) * transform.forward;
            if (lerp)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), m_agent.angularSpeed * Time.deltaTime);
            }
            else
            {
                transform.rotation = Quaternion.LookRotation(dir);
            }
        }
    }
}
