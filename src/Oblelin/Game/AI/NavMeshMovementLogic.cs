/*
 * Drives a NavMesh creature with three-dimensional directions. Move passes input straight to the
 * animation and steering logic, then runs ApplyCollisions for the frame. The rotation methods set
 * the transform directly, turning at most the agent's angular speed times the frame time when
 * lerping. Directions are not flattened, so a target above or below can pitch the creature.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class NavMeshMovementLogic : AIMovementLogic
    {
        public override bool FollowNavmesh {
            get
            {
                return m_followNavmesh;
            }
            set
            {
                m_followNavmesh = value;
                if (m_agent.isOnNavMesh)
                {
                    m_agent.isStopped = !m_followNavmesh;
                }
            }
        }
        public override void Move(Vector2 input)
        {
            m_animationLogic.Move(input);
            m_steeringLogic.Steer(input);

            ApplyCollisions(Time.deltaTime);
        }

        public override void SetDirection(Vector3 dir)
        {
            if (dir.sqrMagnitude > 0)
            {
                transform.rotation = Quaternion.LookRotation(dir);
            }
        }

        public override void SetTargetDirection(Vector3 dir, bool lerp = true)
        {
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
            Vector3 dir = targetPos - sourceTransform.position;
            if (dir.sqrMagnitude > 0)
            {
                Quaternion sourceRot = sourceTransform.rotation;

                Quaternion dirRot;
                if (lerp)
                {
                    dirRot = Quaternion.RotateTowards(sourceRot, Quaternion.LookRotation(dir), m_agent.angularSpeed * Time.deltaTime);
                }
                else
                {
                    dirRot = Quaternion.LookRotation(dir);
                }

                // rot is the world-space turn that brings the source's rotation to dirRot;
                // applying it on the left turns this transform by the same amount, so with source
                // and creature both at yaw 0 and the target at yaw 90 the creature ends at yaw 90.
                Quaternion rot = dirRot * Quaternion.Inverse(sourceRot);
                transform.rotation = rot * transform.rotation;
            }
        }

        public override void SetTargetRotation(float angle = 0f, bool lerp = true)
        {
            // The angle is added to the current heading, so 0 keeps the facing; with lerp, an
            // angular speed of 120 and a 0.02 s frame, one call turns at most 2.4 degrees.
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
