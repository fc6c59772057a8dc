/*
 * Aiming settings that pick a random aim offset inside a ring sector around the goal and decide
 * when aiming is done. GetAimPosOffset samples the ring using inner and outer radius and a degree
 * angle range, converted to radians for the random helper, with the sample mode choosing
 * polar-uniform or ortho-uniform sampling. IsSatisfyAiming then checks the distance either to the
 * sampled aim point or to the goal itself, depending on the stop mode.
 */
using System;
using UnityEngine;
using Unity.Mathematics;
using Game.General.Scripts.RandomUtils;

namespace Oblelin.Game.AI
{
    [Serializable]
    public class CircularRingGoalAIAimingConfig : AreaGoalAIAimingConfig
    {
        [SerializeField]
        private float m_outerRadius = 1.0f;
        [SerializeField]
        private float m_minAngle = -180.0f;
        [SerializeField]
        private float m_maxAngle = 180.0f;
        [SerializeField]
        private CircularSampleMode m_sampleMode = CircularSampleMode.OrthoUniform;
        [SerializeField]
        private StopCheckMode m_stopRadiusMode = StopCheckMode.StopDistance;
        /// <summary>
        /// Defaults to 0, so the default ring is a full disc of radius 1.
        /// </summary>
        [SerializeField]
        private float m_innerRadius;
        /// <summary>
        /// Only StopCheckMode.Custom reads these two bounds.
        /// </summary>
        [SerializeField]
        private float m_stopInnerRadius;
        [SerializeField]
        private float m_stopOuterRadius;

        internal override Vector3 GetAimPosOffset()
        {
            switch (this.m_sampleMode)
            {
                case CircularSampleMode.PolarUniform:
                    // Degrees become radians here; e.g. the default -180..180 becomes -π..π, a
                    // full circle.
                    return RandomVector2Utils.RandomInsideCircularRingPolarZForward(this.m_innerRadius, this.m_outerRadius, m_minAngle * Mathf.Deg2Rad, m_maxAngle * Mathf.Deg2Rad);
                case CircularSampleMode.OrthoUniform:
                    return RandomVector2Utils.RandomInsideCircularRingOrthoZForward(this.m_innerRadius, this.m_outerRadius, m_minAngle * Mathf.Deg2Rad, m_maxAngle * Mathf.Deg2Rad);
                default:
                    // Any other sample mode uses the base class offset.
                    return base.GetAimPosOffset();
            }
        }

        internal override bool IsSatisfyAiming(Transform selfTransform, Transform goalTransform, Vector3 aimPos)
        {
            switch (this.m_stopRadiusMode)
            {
                case StopCheckMode.StopDistance:
                    // Measures to the sampled aim point against the base threshold
                    // m_maxAimStopDistance.
                    return ComputeAimingDistance(selfTransform, aimPos) <= m_maxAimStopDistance;
                case StopCheckMode.Inherit:
                {
                    // Reuses the sampling ring: the distance to the goal must lie between inner
                    // and outer radius; e.g. with 0 and 1, any distance up to 1 passes.
                    float aimingDist = ComputeAimingDistance(selfTransform, goalTransform.position);
                    return aimingDist >= this.m_innerRadius && aimingDist <= this.m_outerRadius;
                }
                case StopCheckMode.Custom:
                {
                    // Same check as Inherit but with the separate stop bounds instead of the
                    // sampling radii.
                    float aimingDist = ComputeAimingDistance(selfTransform, goalTransform.position);
                    return aimingDist >= this.m_stopInnerRadius && aimingDist <= this.m_stopOuterRadius;
                }
                default:
                    return true; // StopCheckMode will Never reach here
            }
        }
    }
}
