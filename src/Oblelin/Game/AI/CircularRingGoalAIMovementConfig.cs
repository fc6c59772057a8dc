/*
 * Serializable movement settings for a ring sector around the goal: inner and outer radius plus a
 * degree angle range for sampling, and stop rules for radius and angle with their own bounds. It
 * has no logic of its own and only exposes the values read-only through internal properties.
 */
using System;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [Serializable]
    public class CircularRingGoalAIMovementConfig : AreaGoalAIMovementConfig
    {
        [SerializeField]
        private float m_outerRadius = 5.0f;
        [SerializeField]
        private float m_minAngle = -180.0f;
        [SerializeField]
        private float m_maxAngle = 180.0f;
        [SerializeField]
        private CircularSampleMode m_sampleMode = CircularSampleMode.OrthoUniform;
        /// <summary>
        /// Both stop modes default to Inherit, while the aiming settings default their radius stop
        /// mode to StopDistance.
        /// </summary>
        [SerializeField]
        private StopCheckMode m_stopRadiusMode = StopCheckMode.Inherit;
        [SerializeField]
        private StopCheckMode m_stopAngleMode = StopCheckMode.Inherit;
        /// <summary>
        /// The stop angle bounds default to the full -180..180 degree range.
        /// </summary>
        [SerializeField]
        private float m_stopMinAngle = -180.0f;
        [SerializeField]
        private float m_stopMaxAngle = 180.0f;
        /// <summary>
        /// Defaults to 0, so the default ring is a disc of radius 5.
        /// </summary>
        [SerializeField]
        private float m_innerRadius;
        [SerializeField]
        private float m_stopInnerRadius;
        [SerializeField]
        private float m_stopOuterRadius;

        internal float InnerRadius => m_innerRadius;
        internal float OuterRadius => m_outerRadius;
        internal float MinAngle => m_minAngle;
        internal float MaxAngle => m_maxAngle;
        internal CircularSampleMode SampleMode => m_sampleMode;
        internal StopCheckMode StopRadiusMode => m_stopRadiusMode;
        internal float StopInnerRadius => m_stopInnerRadius;
        internal float StopOuterRadius => m_stopOuterRadius;
        internal StopCheckMode StopAngleMode => m_stopAngleMode;
        internal float StopMinAngle => m_stopMinAngle;
        internal float StopMaxAngle => m_stopMaxAngle;
    }
}
