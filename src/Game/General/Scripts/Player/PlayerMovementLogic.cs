/*
 * Drives the player's locomotion animation and body yaw from a 2D input and a look target. Move
 * smooths the input through curve lerps and blends the movement direction toward the target
 * direction by the animator's look-at factor. It then sends turn values to the animation and sets
 * the transform's yaw by blending an idle rotation into a move rotation according to move
 * magnitude. It also queues look-at and aim IK tasks, which LateUpdate processes after animation.
 * Roll and Knockback start coroutines that run a simpler per-frame step with their own lerps until
 * the animation reports the action is over. Those steps share m_inputLerp's current value, so the
 * smoothed input stays continuous. AnimationLogic must be assigned before any move.
 */
using System;
using System.Collections;
using Cinemachine.Utility;
using Game.General.Scripts.IK;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.General.Scripts.Player {
    public class PlayerMovementLogic : BaseMovementLogic {
        /// <summary>
        /// Tasks are added on every move step and processed once per frame in LateUpdate.
        /// </summary>
        private IkProcessor m_ikProcessor = new IkProcessor();
        /// <summary>
        /// Maps a signed angle in degrees to a 0..1 alpha: 90° gives 0.5 and -180° gives 1.
        /// </summary>
        private const float ANGLE_FACTOR = 1f / 180f;
        private float m_speedMultiplier = 1f;
        [Range(0, 90)]
        [SerializeField]
        private float m_turnAngle = 45f;
        
        public PlayerAnimationLogic AnimationLogic { get; set; }
        
        /// <summary>
        /// RollLogic clears this for the length of a roll and sets it again when the roll ends.
        /// </summary>
        public bool EnableEnemyCollisions { get; set; } = true;
        
        #region serializable fields
        [SerializeField]
        private V2CurveLerp m_inputLerp; // For player movement

        /// <summary>
        /// Used by HandleTurn to smooth the 2D turn vector that is sent to the animation.
        /// </summary>
        [SerializeField]
        private V2CurveLerp m_turnLerp;

        /// <summary>
        /// Seeded from m_inputLerp.Current on every roll step, so a roll starts from the current
        /// smoothed input.
        /// </summary>
        [SerializeField]
        private V2CurveLerp m_rollInputLerp;

        [SerializeField]
        private V2CurveLerp m_knockbackInputLerp;

        [SerializeField]
        private FCurveLerp m_inputMagnitudeLerp;

        [SerializeField]
        private FCurveLerp m_turnMagnitudeLerp;

        [SerializeField]
        private FCurveLerp m_directionLerp;

        /// <summary>
        /// The move and idle rotation lerps are both evaluated in Move and blended by move
        /// magnitude.
        /// </summary>
        [SerializeField]
        private RCurveLerp m_moveRotationLerp;

        [SerializeField]
        private RCurveLerp m_idleRotationLerp;

        /// <summary>
        /// Used only by the knockback and roll action steps, in place of the move and idle lerps.
        /// </summary>
        [SerializeField]
        private RCurveLerp m_knockbackRotationLerp;

        [SerializeField]
        private RCurveLerp m_rollRotationLerp;

        [SerializeField]
        private FCurveLerp m_lookAtIkWeightLerp;

        [SerializeField]
        private FCurveLerp m_aimIkWeightLerp;

        [SerializeField]
        private HLookAtIkTask m_lookAtIkTask;

        [SerializeField]
        private HLookAtIkTask m_aimIkTask;
        #endregion

        /// <summary>
        /// There is only a setter; the value goes straight to the animation's move speed.
        /// </summary>
        public override float SpeedMultiplier {
            set => AnimationLogic.MoveSpeedMultiplier = value;
        }

        #region Calcs

        /// <summary>
        /// Smooths the input length through m_inputMagnitudeLerp, passing the lerp's own current
        /// value scaled by Time.deltaTime as the second argument, then multiplies the result by
        /// m_speedMultiplier.
        /// </summary>
        private float CalcMoveMagnitude(Vector2 input) {
            return m_inputMagnitudeLerp.Lerp(input.magnitude, m_inputMagnitudeLerp.Current * Time.deltaTime) * m_speedMultiplier;
        }

        /// <summary>
        /// The second argument is the distance still left between the lerp's current value and the
        /// input, so it is 0 once the smoothed value has reached the input.
        /// </summary>
        private Vector2 CalcMoveVector(Vector2 input, V2CurveLerp curveLerp) {
            return curveLerp.Lerp(input, Vector2.Distance(curveLerp.Current, input));
        }

        /// <summary>
        /// Works only on the horizontal plane. The lookAtFactor, shaped by m_directionLerp, blends
        /// from the movement direction toward the target direction. If both vectors are zero,
        /// normalizing returns Vector3.zero.
        /// </summary>
        private Vector3 CalcDirection(Vector2 moveVector, Vector3 targetPosition, float lookAtFactor) {
            // align direction to target
            Vector3 lookAtDirection = (targetPosition - transform.position).ProjectOntoPlane(Vector3.up).normalized;

            // just use vector for animation
            Vector3 moveDirection = new Vector3(moveVector.x, 0.0f, moveVector.y).normalized;

            float lerp = m_directionLerp.Lerp(0.0f, 1.0f, lookAtFactor);
            Vector3 direction = Vector3.Lerp(moveDirection, lookAtDirection, lerp);
            return direction.normalized;
        }

        /// <summary>
        /// Lerps from the current facing to the direction in Rotator space and keeps only the yaw.
        /// </summary>
        private float CalcRotationYaw(Vector3 direction, float angleAlpha, RCurveLerp curveLerp) {
            Rotator fromRotation = Rotator.From(transform.forward);
            Rotator toRotation = Rotator.From(direction);
            Rotator finalRotation = curveLerp.Lerp(fromRotation, toRotation, angleAlpha);
            return finalRotation.Yaw;
        }
        
        /// <summary>
        /// The angle is measured around world up, so it is positive when the direction lies to the
        /// right of forward.
        /// </summary>
        private float CalcSignedAngle(Vector3 direction) {
            return Vector3.SignedAngle(transform.forward, direction, Vector3.up);
        }

        /// <summary>
        /// For example, -135° gives 0.75, so the alpha grows with how far the body must turn,
        /// whatever the side.
        /// </summary>
        private float CalcAngleAlpha(float angle) {
            return Mathf.Abs(angle * ANGLE_FACTOR);
        }

        #endregion
        
        #region Handlers
        /// <summary>
        /// Replaces the whole rotation with a yaw about world up, so any pitch or roll on the
        /// transform is dropped.
        /// </summary>
        private void HandleRotation(float yaw) {
            transform.rotation = Quaternion.AngleAxis(yaw, Vector3.up);
        }

        /// <summary>
        /// Computes the same yaw as CalcRotationYaw and applies it at once; used by the action
        /// steps with their own rotation lerp.
        /// </summary>
        private void HandleRotation(Vector3 direction, float angleAlpha, RCurveLerp curveLerp) {
            Rotator fromRotation = Rotator.From(transform.forward);
            Rotator toRotation = Rotator.From(direction);
            Rotator finalRotation = curveLerp.Lerp(fromRotation, toRotation, angleAlpha);
            transform.rotation = Quaternion.AngleAxis(finalRotation.Yaw, Vector3.up);
        }

        private void HandleLookAt(Vector3 targetPosition, Transform aimOrigin, float signedAngle, float lookAtFactor, float aimFactor) {
            float lookAtWeight = m_lookAtIkWeightLerp.Lerp(0.0f, 1.0f, lookAtFactor);
            // When aiming, the look-at weight is faded out by the aim weight. For example, a
            // look-at weight of 0.8 with aim weight 0.5 becomes 0.4, and with aim weight 1 it
            // becomes 0.
            float aimIkWeight = m_aimIkWeightLerp.Lerp(0.0f, 1.0f, aimFactor);
            // lookat should not work when aiming
            lookAtWeight = Mathf.Lerp(lookAtWeight, 0.0f, aimIkWeight); 
            
            m_lookAtIkTask.Target = targetPosition;
            m_lookAtIkTask.Origin = transform;
            m_lookAtIkTask.Weight = lookAtWeight;

            m_aimIkTask.Target = targetPosition;
            m_aimIkTask.Origin = aimOrigin;
            m_aimIkTask.Weight = aimIkWeight;
            
            
            // Both tasks are queued on every call, including those with zero weight; LateUpdate
            // applies them after animation has posed the character.
            m_ikProcessor.Add(m_lookAtIkTask);
            m_ikProcessor.Add(m_aimIkTask);
        }

        /// <summary>
        /// Returns 2 at or beyond +m_turnAngle, 1 at or beyond -m_turnAngle, and 0 otherwise. With
        /// 45°, an angle of 60 gives 2, -50 gives 1 and 30 gives 0.
        /// </summary>
        private void HandleIdleTurn(float signedAngle) {
            if (signedAngle >= m_turnAngle) {
                AnimationLogic.Turn(2);
            } else if (signedAngle <= -m_turnAngle) {
                AnimationLogic.Turn(1);
            } else {
                AnimationLogic.Turn(0);
            }
        }

        private void HandleMove(Vector2 moveVector, float moveMagnitude) {
            AnimationLogic.Move(moveVector, moveMagnitude);
        }

        /// <summary>
        /// Flattens the facing and the target direction to XZ. It moves m_turnLerp toward the
        /// desired vector with a step equal to their distance, which is 0 when aligned and 2 when
        /// opposite. The turn magnitude is derived from angleAlpha.
        /// </summary>
        private void HandleTurn(Vector3 direction, float angleAlpha) {
            Vector3 forward = transform.forward;
            var myVector = new Vector2(forward.x, forward.z).normalized;
            var desiredVector = new Vector2(direction.x, direction.z).normalized;

            var inputVector = m_turnLerp.Lerp(desiredVector, Vector2.Distance(myVector, desiredVector));
            
            float inputMagnitude = m_turnMagnitudeLerp.Lerp(0.0f, 1.0f, angleAlpha);
            
            AnimationLogic.Turn(inputVector, inputMagnitude);
        }

        #endregion
        /// <summary>
        /// The order matters. HandleTurn and both CalcRotationYaw calls read transform.forward
        /// before HandleRotation writes the new yaw.
        /// </summary>
        public void Move(Vector2 input, Vector3 targetPosition, Transform origin) {
            // Lerps
            float lookAtFactor = AnimationLogic.LookAtFactor;
            // Aim only counts while the character is looking at the target, because it is scaled
            // by lookAtFactor.
            float aimFactor = lookAtFactor * AnimationLogic.AimFactor;
            
            
            float moveMagnitude = CalcMoveMagnitude(input);
            Vector2 moveVector = CalcMoveVector(input, m_inputLerp);

            Vector3 direction = CalcDirection(moveVector, targetPosition, lookAtFactor);

            float angle = CalcSignedAngle(direction);
            float angleAlpha = CalcAngleAlpha(angle);

            HandleTurn(direction, angleAlpha);
            
            float moveYaw = CalcRotationYaw(direction, angleAlpha, m_moveRotationLerp);
            float idleYaw = CalcRotationYaw(direction, angleAlpha, m_idleRotationLerp);
            // DeltaAngle takes the short way round. For example, idleYaw 10 and moveYaw 50 with
            // moveMagnitude × MoveFactor = 0.5 gives finalYaw 30. Likewise, idleYaw 170 and
            // moveYaw -170 gives a delta of 20 and finalYaw 180.
            float deltaAngle = Mathf.DeltaAngle(idleYaw, moveYaw);

            // be kind and respect InputMagnitude
            // if input == 0, then we should align to idleYaw
            // if input >= 0 < 1, then we should smoothly rotation to moveYaw -> SLERP
            // if input == 1, then we should align to moveYaw
            float finalYaw = idleYaw + Mathf.Lerp(0.0f, deltaAngle, moveMagnitude * AnimationLogic.MoveFactor);
            HandleRotation(finalYaw);
            HandleLookAt(targetPosition, origin, angle, lookAtFactor, aimFactor);
            HandleMove(moveVector, moveMagnitude);
        }

        /// <summary>
        /// A move with no look target: the input is smoothed and handed to the animation, and the
        /// rotation is left as it is.
        /// </summary>
        public override void Move(Vector2 input) {
            HandleMove(CalcMoveVector(input, m_inputLerp), CalcMoveMagnitude(input));
        }

        /// <summary>
        /// Sends a stopped pose to the animation without touching any lerp state.
        /// </summary>
        public void TimelineMove() {
            HandleMove(Vector2.zero, 0.0f);
        }

        private void LateUpdate() {
            m_ikProcessor.Process();
        }

        #region Actions
        /// <summary>
        /// The callback runs only after the loop ends; if the coroutine is stopped first, for
        /// example when the GameObject is deactivated, it never runs.
        /// </summary>
        public void Knockback(Vector3 direction, System.Action completionCallback) {
            StartCoroutine(KnockbackCoroutine(direction, completionCallback));
        }

        public void Roll(PlayerInputLogic inputLogic, Vector3 direction) {
            StartCoroutine(RollCoroutine(inputLogic, direction));
        }

        /// <summary>
        /// Used by roll and knockback instead of Move. There is no turn animation and no idle/move
        /// yaw blend, and aim weight is always driven from 0. The action lerp starts from
        /// m_inputLerp.Current and its result is written back, so a later Move continues from the
        /// same smoothed vector.
        /// </summary>
        private void HandleActionMove(Vector2 input, Vector3 targetPosition, Transform origin,
            V2CurveLerp inputLerp, RCurveLerp rotationLerp, float lookAtFactor) {
            // Lerps
            float aimFactor =  0.0f;
            
            float moveMagnitude = CalcMoveMagnitude(input);
            
            inputLerp.Current = m_inputLerp.Current;
            Vector2 moveVector = CalcMoveVector(input, inputLerp);
            m_inputLerp.Current = moveVector;

            Vector3 direction = CalcDirection(moveVector, targetPosition, lookAtFactor);
            
            float angle = CalcSignedAngle(direction);
            float angleAlpha = CalcAngleAlpha(angle);

            HandleRotation(direction, angleAlpha, rotationLerp);
            HandleLookAt(targetPosition, origin, angle, lookAtFactor, aimFactor);
            HandleMove(moveVector, moveMagnitude);
        }

        private void HandleRollMove(Vector2 input, Vector3 targetPosition, Transform origin) {
            // With lookAtFactor 0, the roll's direction comes from the held input rather than from
            // the target.
            HandleActionMove(input, targetPosition, origin, m_rollInputLerp, m_rollRotationLerp, 0.0f);
        }

        private void HandleKnockbackMove(Vector2 input, Vector3 targetPosition, Transform origin) {
            // Knockback passes zero input and lookAtFactor 1, so the body turns toward the fixed
            // point that was set when the knockback began.
            HandleActionMove(input, targetPosition, origin, m_knockbackInputLerp, m_knockbackRotationLerp, 1.0f);
        }
        
        private IEnumerator RollCoroutine(PlayerInputLogic inputLogic, Vector3 direction) {
            AnimationLogic.Roll();

            // The input is read once and held for the whole roll.
            var moveVector = inputLogic.MoveVector2;
            var targetPosition = transform.position + direction;

            // If IsRolling is already false when first checked, no roll step runs; otherwise there
            // is one step per frame, after rendering.
            while (AnimationLogic.IsRolling) {
                HandleRollMove(moveVector, targetPosition, transform);
                yield return new WaitForEndOfFrame();
            }
        }

        private IEnumerator KnockbackCoroutine(Vector3 direction, System.Action completionCallback) {
            AnimationLogic.Knockback();

            var origin = transform;
            // The target is fixed at the start position plus the direction and does not follow the
            // character afterwards.
            var targetPosition = origin.position + direction;
            
            while (AnimationLogic.IsKnockback) {
                HandleKnockbackMove(Vector2.zero, targetPosition, origin);
                yield return new WaitForEndOfFrame();
            }
            
            completionCallback?.Invoke();
        }
        #endregion
    }
}
