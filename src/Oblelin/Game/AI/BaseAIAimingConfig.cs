/*
 * Default aiming rules for AI movement agents: no aim offset, identity reference orientation, and
 * the aim point at the goal's position. Aiming counts as done once the aim point lies within
 * m_maxAimStopDistance of the forward line.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [Serializable]
    public class BaseAIAimingConfig
    {
        [SerializeField] protected float m_maxAimStopDistance = 0.25f;

        internal virtual bool GetIsDynamicReferenceOrientation()
        {
            return false;
        }

        internal virtual Quaternion GetReferenceOrientation(Transform selfTransform, Transform goalTransform)
        {
            return Quaternion.identity;
        }

        internal virtual Vector3 GetAimPosOffset()
        {
            return Vector3.zero;
        }

        internal virtual Vector3 GetCurrentAimPos(Transform goalTransform, Vector3 aimPosOffset,
            Quaternion referenceOrientation)
        {
            return goalTransform.position + aimPosOffset;
        }

        /// <summary>
        /// Aim error as a distance. When the point is behind or beside the agent, it is the
        /// straight distance. When in front, it is the perpendicular distance from the forward ray.
        /// For example, forward (0,0,1) and an offset of (1,0,3) give 1, which is above the 0.25
        /// default.
        /// </summary>
        protected float ComputeAimingDistance(Transform selfTransform, Vector3 pos)
        {
            Vector3 forwardDir = selfTransform.forward;
            Vector3 selfToAimPos = pos - selfTransform.position;
            if (Vector3.Dot(forwardDir, selfToAimPos) <= 0f)
            {
                return selfToAimPos.magnitude;
            }

            return Vector3.Cross(forwardDir, selfToAimPos).magnitude;
        }

        internal virtual bool IsSatisfyAiming(Transform selfTransform, Transform goalTransform, Vector3 aimPos)
        {
            return ComputeAimingDistance(selfTransform, aimPos) <= m_maxAimStopDistance;
        }
    }
}
