/*
 * Drives a root-motion animator from movement state. Move picks the wanted direction from the
 * navmesh agent or from manual input and sets the speed parameter, holding it at 0 while the
 * creature still has to turn in place. It also sets the backward and run flags and feeds the
 * direction to SetDirection. SetDirection turns a direction into a signed angle, and SetRotation
 * normalizes that angle against the idle, walk or run limit and writes both a raw and a smoothed
 * direction parameter. Both return early when turn animations are off.
 */
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class RootMotionAIAnimationLogic : AIAnimationLogic
    {
        #region SERIALIZE_FIELD

        [SerializeField]
        private bool m_hasTurnAnimations = true;
        [SerializeField]
        private bool m_hasRunAnimations = true;
        [SerializeField]
        protected int m_directionParam;
        [SerializeField]
        protected int m_directionSmoothedParam;
        [SerializeField]
        protected int m_runParam;
        [SerializeField]
        private bool m_hasHitAnimation;
        [SerializeField]
        protected int m_hitParam;
        [SerializeField]
        private bool m_hasBackwardAnimations;
        [SerializeField]
        protected int m_backwardParam;
        [SerializeField]
        private float m_rotationLerpSpeed = 4;
        [SerializeField]
        private float m_maxRunRotation = 180;
        [SerializeField]
        private float m_maxIdleRotation = 180;
        [SerializeField]
        private float m_maxWalkRotation = 180;
        [SerializeField]
        private AnimationCurve m_turnCurve;
        [SerializeField]
        private float m_inPlaceRotationSpeed = 0.1f;
        [SerializeField]
        private float m_inPlaceRotationDotTreshold;

        #endregion

        const float HALF_TURN = 180;
        const float SPEED_DAMP = 0.1f;

        public override bool HasTurnAnimations => m_hasTurnAnimations;
        public override bool HasRunAnimations => m_hasRunAnimations;
        public bool DisableInPlaceTurn { get; set; }
        public float MaxRunRotation => m_maxRunRotation;
        public float DirectionSmoothed => Animator.GetFloat(m_directionSmoothedParam);

        public override float SpeedMultiplier
        {
            set => Animator.SetFloat(AnimationParams.MOVE_SPEED_MULTIPLIER_HASH, value);
        }

        public void EnableTurnAnimation(bool enable)
        {
            m_hasTurnAnimations = enable;
        }

        public override void Move(Vector2 axis)
        {
            Vector3 moveDirection = m_movementLogic.FollowNavmesh ? axis.ToVector3XZ() : m_movementLogic.ManualInput;

            // While nearly stopped and moving forward, speed stays 0 until the dot of the facing
            // with the wanted direction passes the threshold; with the default threshold 0, a
            // target behind gives a dot of -1, so the creature turns in place first.
            if (!DisableInPlaceTurn && !m_movementLogic.Backward && m_speed < m_inPlaceRotationSpeed)   // speed check required for sending some input
            {
                if (Vector3.Dot(transform.forward, moveDirection.normalized) > m_inPlaceRotationDotTreshold)
                {
                    m_speed = moveDirection.magnitude;
                }
                else
                {
                    m_speed = 0;
                }
            }
            else
            {
                m_speed = moveDirection.magnitude;
            }

            // Damped over 0.1 seconds so the blend eases in instead of jumping.
            Animator.SetFloat(m_speedParam, m_speed, SPEED_DAMP, Time.deltaTime);

            if (m_hasBackwardAnimations)
            {
                Animator.SetFloat(m_backwardParam, m_movementLogic.Backward ? 1 : 0);
            }

            if (m_hasTurnAnimations)
            {
                if (m_movementLogic.FollowNavmesh)
                {
                    // fullRotation is false here, so the raw angle is used without the turn curve.
                    SetDirection(m_movementLogic.Agent.desiredVelocity, false);
                }
                else if(m_movementLogic.ManualInput.sqrMagnitude > 0)
                {
                    SetDirection(m_movementLogic.ManualInput, false);
                }
            }

            if (m_hasRunAnimations)
            {
                Animator.SetBool(m_runParam, m_movementLogic.Run);
            }
        }

        public override void SetDirection(Vector3 dir, bool fullRotation = true)
        {
            if (!m_hasTurnAnimations)
            {
                return;
            }

            float signedAngle;
            if (m_movementLogic.Backward)
            {
                signedAngle = Vector3.Angle(-transform.forward, dir);
            }
            else
            {
                signedAngle = Vector3.Angle(transform.forward, dir);
            }

            if (fullRotation)
            {
                // Vector3.Angle gives 0 to 180, so t lies in 0 to 1 for the curve; for example, 90
                // degrees gives t 0.5 and, with a linear curve, 90 again.
                float t = signedAngle / HALF_TURN;
                signedAngle = m_turnCurve.Evaluate(t) * HALF_TURN;
            }

            // Right of the facing gives a positive angle and left a negative one; Mathf.Sign
            // returns 1 for 0, so a direction straight behind becomes +180.
            signedAngle *= Mathf.Sign(Vector3.Dot(dir, transform.right));
            SetRotation(signedAngle);
        }

        public override void SetRotation(float rotation, bool lerp = true)
        {
            if (!HasTurnAnimations)
                return;

            // The limit depends on state: zero speed uses the idle limit, otherwise the walk or
            // run limit; for example, +90 with a 180 limit becomes 0.5, and anything past the
            // limit clamps to plus or minus 1.
            if (m_speed == 0)
            {
                rotation = Mathf.Clamp(rotation, -m_maxIdleRotation, m_maxIdleRotation) / m_maxIdleRotation;
            }
            else if (!m_movementLogic.Run)
            {
                rotation = Mathf.Clamp(rotation, -m_maxWalkRotation, m_maxWalkRotation) / m_maxWalkRotation;
            }
            else
            {
                rotation = Mathf.Clamp(rotation, -m_maxRunRotation, m_maxRunRotation) / m_maxRunRotation;
            }
            
            Animator.SetFloat(m_directionParam, rotation);

            if (lerp)
            {
                float smoothedRotation = Animator.GetFloat(m_directionSmoothedParam);
                // The smoothed value moves a fraction deltaTime times m_rotationLerpSpeed toward
                // the target on each call: from 0 toward 0.5 with a 0.02 s frame and speed 4, it
                // becomes 0.04.
                Animator.SetFloat(m_directionSmoothedParam, Mathf.Lerp(smoothedRotation, rotation, Time.deltaTime * m_rotationLerpSpeed));
            }
            else
            {
                Animator.SetFloat(m_directionSmoothedParam, rotation);
            }
        }

        public void Hit()
        {
            if (m_hasHitAnimation)
            {
                Animator.SetTrigger(m_hitParam);
            }
        }
    }
}
