/*
 * Per-frame controller that drives a NavMesh agent toward a goal transform and, when
 * CustomRotation is on, turns the agent to face an aim point supplied by the aim config.
 * SetConfigs and SetGoalReferenceTransform come first. Start then primes the agent and offsets,
 * Update runs each frame and leaves its result in m_status, and OnEnd or Interrupt finish the run.
 * Subclasses shape the goal and aim through the virtual offset, orientation and check hooks.
 * Update fails on a missing agent or goal, an invalid or stale path, or more than a second stuck.
 */
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    public abstract class
        BaseAIMovementAgent<ConfigT, AimConfigT> where ConfigT : BaseAIMovementConfig where AimConfigT : BaseAIAimingConfig
    {
        protected ConfigT m_config;
        protected AimConfigT m_aimConfig;

        protected AIMovementLogic m_movementLogic;
        protected SteeringLogic m_steeringLogic;
        protected MovementStatus m_status;

        protected Quaternion m_referenceOrientation = Quaternion.identity;
        protected Quaternion m_aimReferenceOrientation = Quaternion.identity;
        protected Vector3 m_targetPosOffset;
        protected Vector3 m_aimPos = Vector3.zero;
        protected Vector3 m_aimPosOffset;
        protected bool m_aimPosComputed;

        protected Transform m_goalReferenceTransform;
        protected Transform m_selfTransform;
        protected Transform m_aimSource;

        public ConfigT Config => m_config;
        public AimConfigT AimConfig => m_aimConfig;

        /// <summary>
        /// Seconds of continuous near-zero velocity before Update reports Failure.
        /// </summary>
        private const float STUCK_TIMER = 1f;
        /// <summary>
        /// Squared-velocity threshold, equal to a speed of 0.001 or less.
        /// </summary>
        private const float STUCK_VEL_SQR_THRESHOLD = 1e-6f;
        /// <summary>
        /// Speeds at or below this count as zero, which skips destination updates and stuck
        /// detection.
        /// </summary>
        private const float ZERO_VEL_CHECK_THRESHOLD = 1e-7f;
        /// <summary>
        /// Angular speeds at or below this count as zero, which skips rotation and aim refresh.
        /// </summary>
        private const float ZERO_ANGULAR_VEL_CHECK_THRESHOLD = 1e-7f;

        private float m_stuckTime;
        private float m_lastStartTime;
        /// <summary>
        /// When false, Update treats speed as zero: no new destination is set and stuck detection
        /// is skipped.
        /// </summary>
        private bool m_allowPursuing = true;
        /// <summary>
        /// When false, Update neither rotates the agent nor refreshes the aim point.
        /// </summary>
        private bool m_allowAiming = true;

        protected BaseAIMovementAgent(Transform selfTransform, AIMovementLogic movementLogic, SteeringLogic steeringLogic)
        {
            m_selfTransform = selfTransform;
            m_movementLogic = movementLogic;
            m_steeringLogic = steeringLogic;
            // The aim source defaults to the agent's own transform until SetAimSource replaces it.
            m_aimSource = selfTransform;
        }

        public void SetGoalReferenceTransform(Transform goalTransform)
        {
            m_goalReferenceTransform = goalTransform;
        }

        public void SetAimSource(Transform aimSourceTransform)
        {
            m_aimSource = aimSourceTransform;
        }

        public void SetConfigs(ConfigT config, AimConfigT aimConfig)
        {
            m_config = config;
            m_aimConfig = aimConfig;
        }

        /// <summary>
        /// With CustomRotation on, the new config takes effect at once. The offset is recomputed
        /// and, given a goal and a turning agent, so is the aim point, so the next rotation already
        /// uses it.
        /// </summary>
        public void ChangeAimConfig(AimConfigT aimConfig)
        {
            m_aimConfig = aimConfig;

            // The null check lets this run before SetConfigs.
            if (m_config == null || !m_config.CustomRotation)
            {
                return;
            }

            m_aimPosOffset = m_aimConfig.GetAimPosOffset();

            if (m_goalReferenceTransform == null)
            {
                return;
            }

            if (m_aimConfig.GetIsDynamicReferenceOrientation())
            {
                UpdateAimReferenceOrientation();
            }

            if (m_allowAiming && m_movementLogic.Agent.angularSpeed > ZERO_ANGULAR_VEL_CHECK_THRESHOLD)
            {
                UpdateAimTargetPos();
                m_aimPosComputed = true;
            }
        }

        protected virtual void DecideTargetPosOffset()
        {
            m_targetPosOffset = Vector3.zero;
        }

        protected virtual void UpdateReferenceOrientation()
        {
        }

        protected virtual Vector3 GetCurrentTargetPos()
        {
            // Needs a goal; Update checks for one before calling this.
            return m_goalReferenceTransform.position + m_targetPosOffset;
        }

        protected virtual void UpdateAimReferenceOrientation()
        {
            m_aimReferenceOrientation = m_aimConfig.GetReferenceOrientation(m_selfTransform, m_goalReferenceTransform);
        }

        protected virtual void UpdateAimTargetPos()
        {
            m_aimPos = m_aimConfig.GetCurrentAimPos(m_goalReferenceTransform, m_aimPosOffset, m_aimReferenceOrientation);
        }

        public float GetCurrentGoalReferenceDistance()
        {
            if (m_goalReferenceTransform == null)
            {
                return 0;
            }

            // Planar distance from ToVector2XZ, or 0 when there is no goal.
            return (m_selfTransform.position - m_goalReferenceTransform.position).ToVector2XZ().magnitude;
        }

        public float GetCurrentAimTargetDistance()
        {
            // Returns 0 until an aim point has been computed since Start.
            if (!m_aimPosComputed)
            {
                return 0;
            }

            return (m_aimPos - m_aimSource.position).ToVector2XZ().magnitude;
        }

        protected virtual Vector3 GetSelfRelativePos()
        {
            return m_selfTransform.position - m_goalReferenceTransform.position;
        }

        internal virtual bool ArriveCheck()
        {
            // Compares the agent's remaining path length with StopDistance, the same value Start
            // assigns as the agent's stopping distance.
            return m_movementLogic.Agent.remainingDistance <= m_config.StopDistance;
        }

        internal virtual bool UpdateTargetCheck()
        {
            return true;
        }

        public virtual void Start()
        {
            // Resets the stuck timer and records the start time that SuccessRestartCheck measures
            // from.
            m_status = MovementStatus.Running;
            m_stuckTime = 0f;
            m_lastStartTime = Time.time;
            m_movementLogic.Agent.stoppingDistance = m_config.StopDistance;
            m_movementLogic.FollowNavmesh = true;
            m_movementLogic.Run = m_config.Run;

            DecideTargetPosOffset();
            UpdateReferenceOrientation();

            if (m_config.CustomRotation)
            {
                // The agent's own rotation is turned off so that only RotateToTargetWithSource
                // steers facing.
                m_movementLogic.Agent.updateRotation = false;
                m_aimPosOffset = m_aimConfig.GetAimPosOffset();
                UpdateAimReferenceOrientation();
                // Clearing this blocks rotation until Update computes a fresh aim point.
                m_aimPosComputed = false;
            }
            else
            {
                m_movementLogic.Agent.updateRotation = true;
            }
        }

        public virtual void Update()
        {
            if (m_movementLogic.Agent == null)
            {
                m_status = MovementStatus.Failure;
                return;
            }

            bool zeroVel = !m_allowPursuing || m_movementLogic.Agent.speed <= ZERO_VEL_CHECK_THRESHOLD;
            bool zeroAngularVel = !m_allowAiming || m_movementLogic.Agent.angularSpeed <= ZERO_ANGULAR_VEL_CHECK_THRESHOLD;

            // Rotation runs before the aim point is refreshed, so it uses the aim point from the
            // previous update.
            if (m_config.CustomRotation && !zeroAngularVel && m_aimPosComputed)
            {
                m_movementLogic.RotateToTargetWithSource(m_aimSource, m_aimPos, true);
            }

            if (m_movementLogic.Agent == null)
            {
                m_status = MovementStatus.Failure;
                return;
            }

            // While a path is pending or the agent is on a link, the run stays Running and nothing
            // else is updated this frame.
            if (m_movementLogic.Agent.pathPending || m_movementLogic.OnLink)
            {
                m_status = MovementStatus.Running;
                return;
            }

            // An invalid or stale path fails the run.
            if (m_movementLogic.Agent.path.status == NavMeshPathStatus.PathInvalid ||
                m_movementLogic.Agent.isPathStale)
            {
                m_status = MovementStatus.Failure;
                return;
            }

            if (m_goalReferenceTransform == null)
            {
                m_status = MovementStatus.Failure;
                return;
            }

            bool arrived = ArriveCheck();
            if (arrived)
            {
                // Success needs arrival plus, with CustomRotation, a computed aim point that
                // IsSatisfyAiming accepts. With StopUpdateTargetOnSuccess set, target and aim are
                // not refreshed after that.
                if (!m_config.CustomRotation ||
                    m_aimPosComputed && m_aimConfig.IsSatisfyAiming(m_selfTransform, m_goalReferenceTransform, m_aimPos))
                {
                    m_status = MovementStatus.Success;

                    if(m_config.StopUpdateTargetOnSuccess)
                    { 
                        return;
                    }
                }
            }

            // The base UpdateTargetCheck is always true, so destination and aim are refreshed
            // every frame unless a subclass overrides it.
            if (UpdateTargetCheck())
            {
                if (m_config.GetIsDynamicReferenceOrientation())
                {
                    UpdateReferenceOrientation();
                }

                if (!zeroVel)
                {
                    Vector3 targetPos = GetCurrentTargetPos();
                    m_movementLogic.Agent.SetDestinationOrClosest(targetPos, m_config.MaxSampleDistance);
                }

                if (m_config.CustomRotation)
                {
                    if (m_aimConfig.GetIsDynamicReferenceOrientation())
                    {
                        UpdateAimReferenceOrientation();
                    }

                    if (!zeroAngularVel)
                    {
                        UpdateAimTargetPos();
                        m_aimPosComputed = true;
                    }
                }
            }

            // A Success status is kept, even from an earlier frame, until Start or one of the
            // early branches above overwrites it. While it holds, stuck detection does not run.
            if (m_status == MovementStatus.Success)
            {
                return;
            }

            // Stuck detection runs only while moving toward an unreached goal. The timer grows
            // while squared velocity stays at or below 1e-6 and resets on any movement. Past 1 s,
            // about 61 frames at 60 fps, navmesh following stops and the run fails.
            if (!zeroVel && !arrived && m_config.StuckDetection)
            {
                if (m_movementLogic.Agent.velocity.sqrMagnitude <= STUCK_VEL_SQR_THRESHOLD)
                {
                    m_stuckTime += Time.deltaTime;
                }
                else
                {
                    m_stuckTime = 0f;
                }

                if (m_stuckTime > STUCK_TIMER)
                {
                    m_movementLogic.FollowNavmesh = false;
                    m_status = MovementStatus.Failure;
                    return;
                }
            }

            m_status = MovementStatus.Running;
        }

        public virtual void Interrupt()
        {
            m_status = MovementStatus.Interrupt;
        }

        public virtual void OnEnd()
        {
            // Stops navmesh following only when the config asks for it.
            if (m_config.StopAgentOnEnd)
            {
                m_movementLogic.FollowNavmesh = false;
            }
        }

        public virtual bool SuccessRestartCheck()
        {
            // True once SuccessRestartCD seconds have passed since the last Start. For example, a
            // Start at 10 s with a 1 s CD gives true from 11 s on.
            return Time.time - m_lastStartTime >= m_config.SuccessRestartCD;
        }

        public void SetAllowPursuing(bool allow)
        {
            m_allowPursuing = allow;
        }

        public void SetAllowAiming(bool allow)
        {
            m_allowAiming = allow;
        }
    }
}
