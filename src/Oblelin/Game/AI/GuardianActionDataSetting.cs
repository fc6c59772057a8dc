/*
 * Holds the serialized per-action tuning for the guardian: which action it keys, how to scale
 * movement and turning speed, and an aiming config to swap in while the action runs.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [Serializable]
    public class GuardianActionDataSetting
    {
        [SerializeField] private GuardianActionEnum m_key;
        /// <summary>
        /// Multiplies the default speed and acceleration; 1 keeps defaults, 0.5 halves both.
        /// </summary>
        [SerializeField] private float m_speedMultiplier = 1f;
        [SerializeField] private float m_angularSpeedMultiplier = 1f;
        /// <summary>
        /// Replaces the current aim config during the action, then is restored afterwards.
        /// </summary>
        [SerializeField] private CircularRingGoalAIAimingConfig m_overridingAimingConfig;
        
        public GuardianActionEnum Key => m_key;
        public float SpeedMultiplier => m_speedMultiplier;
        public float AngularSpeedMultiplier => m_angularSpeedMultiplier;
        public CircularRingGoalAIAimingConfig OverridingAimingConfig => m_overridingAimingConfig;
    }
}
