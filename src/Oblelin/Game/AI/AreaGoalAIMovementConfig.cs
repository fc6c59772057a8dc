/*
 * Serializable movement settings that add the orientation mode read by AreaGoalAIMovementAgent and
 * a dynamic-orientation flag, exposed both as a property and through the base override.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    [System.Serializable]
    public class AreaGoalAIMovementConfig : BaseAIMovementConfig
    {
        [SerializeField] private DestinationOrientationMode m_orientationMode = DestinationOrientationMode.RelativePosSpace;
        [SerializeField] private bool m_dynamicReferenceOrientation;

        internal DestinationOrientationMode OrientationMode => m_orientationMode;
        internal bool DynamicReferenceOrientation => m_dynamicReferenceOrientation;

        internal override bool GetIsDynamicReferenceOrientation() => m_dynamicReferenceOrientation;
    }
}
