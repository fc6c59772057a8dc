/*
 * Turns a goal transform and an offset into a world aim point. GetReferenceOrientation picks a
 * rotation according to the serialized orientation mode, and GetCurrentAimPos rotates the offset
 * by that rotation and adds the goal position.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    [System.Serializable]
    public class AreaGoalAIAimingConfig : BaseAIAimingConfig
    {
        /// <summary>
        /// A 180° turn about Y, which flips the forward and right axes of the self rotation within
        /// the horizontal plane.
        /// </summary>
        private static readonly Quaternion REVERSE_XZ_DIR_ROTATION = Quaternion.Euler(0, 180, 0);
        
        [SerializeField] private DestinationOrientationMode m_orientationMode = DestinationOrientationMode.RelativePosSpace;
        [SerializeField] private bool m_dynamicReferenceOrientation;

        internal override bool GetIsDynamicReferenceOrientation() => m_dynamicReferenceOrientation;

        internal override Quaternion GetReferenceOrientation(Transform selfTransform, Transform goalTransform)
        {
            switch (m_orientationMode)
            {
                case DestinationOrientationMode.TargetSpace:
                    return goalTransform.rotation;
                case DestinationOrientationMode.NegativeSelfSpace:
                    return selfTransform.rotation * REVERSE_XZ_DIR_ROTATION;
                case DestinationOrientationMode.RelativePosSpace:
                    // Rotates +Z onto the goal-to-self vector, so an offset of (0,0,2) lands 2
                    // units from the goal on self's side. The rotation pitches if the two
                    // transforms differ in height.
                    return Quaternion.FromToRotation(Vector3.forward, selfTransform.position - goalTransform.position);
                default:
                    return Quaternion.identity;
            }
        }

        internal override Vector3 GetCurrentAimPos(Transform goalTransform, Vector3 aimPosOffset, Quaternion referenceOrientation)
        {
            return (goalTransform.position) + (referenceOrientation * aimPosOffset);
        }
    }
}
