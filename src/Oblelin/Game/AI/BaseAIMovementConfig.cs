/*
 * Serializable tuning shared by AI movement agents. It sets whether the agent rotates itself
 * toward an aim point, how far a destination may be moved to the closest navmesh point, the
 * arrival distance, stuck detection, behaviour on end and after success, and whether to run.
 * GetIsDynamicReferenceOrientation is a hook that, when true, makes the agent refresh its
 * reference orientation on each target update.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [Serializable]
    public class BaseAIMovementConfig
    {
        [SerializeField] protected bool m_customRotation = true;
        /// <summary>
        /// Passed to SetDestinationOrClosest whenever a new destination is set.
        /// </summary>
        [SerializeField] private float m_maxSampleDistance = 0.5f;
        [SerializeField] private float m_stopDistance = 1f;
        [SerializeField] private bool m_stuckDetection = true;
        [SerializeField] private bool m_stopAgentOnEnd = true;
        [SerializeField] private bool m_stopUpdateTargetOnSuccess = false;
        [SerializeField] private float m_successRestartCD = 1f;
        [SerializeField] private bool m_run = true;

        public bool CustomRotation => m_customRotation;
        public float MaxSampleDistance => m_maxSampleDistance;
        public float StopDistance => m_stopDistance;
        internal bool StuckDetection => m_stuckDetection;
        internal bool StopAgentOnEnd => m_stopAgentOnEnd;
        internal bool StopUpdateTargetOnSuccess => m_stopUpdateTargetOnSuccess;
        internal float SuccessRestartCD => m_successRestartCD;
        internal bool Run => m_run;

        internal virtual bool GetIsDynamicReferenceOrientation()
        {
            return false;
        }
    }
}
