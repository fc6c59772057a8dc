/*
 * Movement agent base that expresses target positions relative to a goal transform.
 * UpdateReferenceOrientation stores a rotation in the shared m_referenceOrientation field, chosen
 * by the config's mode. GetCurrentTargetPos and GetSelfRelativePos both read that stored value, so
 * they reflect whichever orientation was last computed.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    public abstract class AreaGoalAIMovementAgent<ConfigT, AimConfigT> : BaseAIMovementAgent<ConfigT, AimConfigT>
        where ConfigT : AreaGoalAIMovementConfig where AimConfigT : BaseAIAimingConfig
    {
        private static readonly Quaternion REVERSE_XZ_DIR_ROTATION = Quaternion.Euler(0, 180, 0);
        
        protected AreaGoalAIMovementAgent(Transform selfTransform, AIMovementLogic movementLogic, SteeringLogic steeringLogic)
            : base(selfTransform, movementLogic, steeringLogic) { }

        protected override void UpdateReferenceOrientation()
        {
            switch (m_config.OrientationMode)
            {
                case DestinationOrientationMode.TargetSpace:
                    m_referenceOrientation = m_goalReferenceTransform.rotation;
                    break;
                case DestinationOrientationMode.NegativeSelfSpace:
                    m_referenceOrientation = m_selfTransform.rotation * REVERSE_XZ_DIR_ROTATION;
                    break;
                case DestinationOrientationMode.RelativePosSpace:
                    m_referenceOrientation = Quaternion.FromToRotation(Vector3.forward, m_selfTransform.position - m_goalReferenceTransform.position);
                    break;
                default:
                    m_referenceOrientation = Quaternion.identity;
                    break;
            }
        }
        
        protected override Vector3 GetCurrentTargetPos()
        {
            // The world target is the goal position plus the offset rotated into the reference
            // frame; with an identity orientation, an offset of (1,0,0) gives goal + (1,0,0).
            return (m_goalReferenceTransform.position) + (m_referenceOrientation * m_targetPosOffset);
        }
        
        protected override Vector3 GetSelfRelativePos()
        {
            var dir = m_selfTransform.position - m_goalReferenceTransform.position;
            // Reverses GetCurrentTargetPos's mapping, giving self's position in the frame the
            // offset is expressed in. In RelativePosSpace, with a fresh orientation, self 3 units
            // from the goal gives (0,0,3).
            return Quaternion.Inverse(m_referenceOrientation) * dir;
        }
    }
}
