/*
 * Drives the character Animator from gameplay calls. Assigning Animator rebuilds three smoothing
 * commands in the base Commands list: one scales the move blend value, and two ease the aim and
 * look-at weights toward 0 or 1. Move, Turn, LookAt and the trigger methods write Animator
 * parameters directly, after converting movement and turn input into the character's local frame.
 * The state properties read parameters or command factors back. Animator must be assigned before
 * any member that touches a command.
 */
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.General.Scripts.Player
{
    public class PlayerAnimationLogic : BaseAnimationLogic
    {
        /// <summary>
        /// Speed at which the aim and look-at weights rise toward 1.
        /// </summary>
        [Min(0.0f)]
        [SerializeField]
        private float m_aimFactorTransitionSpeed = 2f;
        /// <summary>
        /// Speed at which the aim and look-at weights fall back to 0.
        /// </summary>
        [Min(0.0f)]
        [SerializeField]
        private float m_lowerFactorTransitionSpeed = 2f;
        [SerializeField]
        [Min(0.0f)]
        private float m_moveFactorTransitionSpeed = 2f;
        /// <summary>
        /// Lower bounds that MoveSpeedMultiplier applies to the move speed and roll speed
        /// parameters.
        /// </summary>
        [Min(0.0f)]
        [SerializeField]
        private float m_minMoveSpeed = 0.1f;
        [Min(0.0f)]
        [SerializeField]
        private float m_minRollSpeed = 1f;
        
        /// <summary>
        /// Factor starts at 1, so movement animates at full strength until SetMoveFactor picks a
        /// lower target.
        /// </summary>
        private class MoveFactorCommand : ICommand
        {
            public float Factor { get; set; } = 1f;
            public float TargetFactor { get; set; } = 1f;
            public float Magnitude { get; set; }
            public float Speed { get; set; } = 1.5f;
            public Animator Animator { get; set; }
            
            public void Execute()
            {
                // Each call moves Factor toward the target by at most Time.deltaTime * Speed,
                // without overshoot: at speed 2 and 0.016 s, going from 0 to 1 takes about 32
                // calls.
                Factor = Mathf.MoveTowards(Factor, TargetFactor, Time.deltaTime * Speed);
                // The blend value is magnitude scaled by factor, for example 0.8 * 0.5 = 0.4.
                Animator.SetFloat(AnimationParams.IS_MOVE, Magnitude * Factor);
            }
        }
        
        /// <summary>
        /// Factor defaults to 0, so aim and look-at start fully off.
        /// </summary>
        private class FactorCommand : ICommand
        {
            public float Factor { get; set; }
            public float TargetFactor { get; set; } 
            public float Speed { get; set; } = 1.5f;
            public Animator Animator { get; set; }
            /// <summary>
            /// IsOne and IsZero compare against the end values, which MoveTowards reaches exactly.
            /// </summary>
            public bool IsOne => Factor >= 1f;
            public bool IsZero => Factor <= 0f;
            public int ParamHash { get; set; }

            public void Execute()
            {
                Factor = Mathf.MoveTowards(Factor, TargetFactor, Time.deltaTime * Speed);
                Animator.SetFloat(ParamHash, Factor);
            }
        }

        private Animator m_animator;
        private bool m_hasAnimator;
        
        private MoveFactorCommand m_moveFactorCommand;
        private FactorCommand m_aimFactorCommand;
        private FactorCommand m_lookAtFactorCommand;

        public override Animator Animator
        {
            get => m_animator;
            set
            {
                m_animator = value;
                // Marks that OnEnable may now touch the Animator.
                m_hasAnimator = true;
                OnSetAnimator(value);
            }
        }
        
        /// <summary>
        /// Cached so the flag can be sent again after the object is re-enabled.
        /// </summary>
        private bool m_isPowerRoll;

        public bool IsPowerRoll
        {
            get => m_isPowerRoll;
            set
            {
                m_isPowerRoll = value;
                Animator.SetBool(AnimationParams.POWER_ROLL_HASH, value);
            }
        }
        public bool IsTimeline { get; set; }
        
        public bool IsRevive => Animator.GetBool(AnimationParams.IS_REVIVE);
        public bool IsKnockback => Animator.GetBool(AnimationParams.IS_KNOCKBACK_TRIGGER);
        public bool IsRolling => Animator.GetBool(AnimationParams.IS_ROLL_TRIGGER);
        public bool IsDashing => Animator.GetBool(AnimationParams.IS_DASH_TRIGGER);
        public float AimFactor => m_aimFactorCommand.Factor;
        public float LookAtFactor => m_lookAtFactorCommand.Factor;
        /// <summary>
        /// IsAiming needs both weights fully at 1; IsLookAt needs aim fully at 0 while look-at is
        /// at 1.
        /// </summary>
        public bool IsAiming => m_aimFactorCommand.IsOne && m_lookAtFactorCommand.IsOne;
        public bool IsLookAt => m_aimFactorCommand.IsZero && m_lookAtFactorCommand.IsOne;
        
        public float MoveFactor => m_moveFactorCommand.Factor;
        public bool IsDead
        {
            get => Animator.GetBool(AnimationParams.IS_DEAD);
            set => Animator.SetBool(AnimationParams.IS_DEAD, value);
        }


        public bool IsReloading => Animator.GetBool(AnimationParams.IS_RELOAD_START) ||
                                   Animator.GetBool(AnimationParams.IS_RELOAD_END);

        public float ReloadStartDuration
        {
            get => Animator.GetFloat(AnimationParams.RELOAD_START_DURATION);
            // Negative durations are clamped to 0.
            set => Animator.SetFloat(AnimationParams.RELOAD_START_DURATION, Mathf.Clamp(value, 0f, float.MaxValue));
        }

        public float ReloadEndDuration
        {
            get => Animator.GetFloat(AnimationParams.RELOAD_END_DURATION);
            set => Animator.SetFloat(AnimationParams.RELOAD_END_DURATION, Mathf.Clamp(value, 0f, float.MaxValue));
        }

        public float MoveSpeedMultiplier
        {
            get => Animator.GetFloat(AnimationParams.MOVE_SPEED);
            set
            {
                // The same value is clamped separately for each parameter: with the defaults, 0.5
                // gives a move speed of 0.5 and a roll speed of 1.
                Animator.SetFloat(AnimationParams.MOVE_SPEED, Mathf.Clamp(value,  m_minMoveSpeed, float.MaxValue));
                Animator.SetFloat(AnimationParams.ROLL_SPEED, Mathf.Clamp(value,  m_minRollSpeed, float.MaxValue));
            }
        }

        /// <summary>
        /// The enum is cast to int and stored in a float parameter.
        /// </summary>
        public Gender Gender { set => Animator.SetFloat(AnimationParams.GENDER, (int)value); }

        private void OnEnable()
        {
            // OnEnable can run before the Animator is assigned. The stored flag is sent again
            // because the Animator's parameters may have been reset while the object was inactive.
            if (m_hasAnimator) {
                Animator.SetBool(AnimationParams.POWER_ROLL_HASH, IsPowerRoll);
            }
        }

        private void OnSetAnimator(Animator animator)
        {
            // Old commands are dropped so reassigning the Animator leaves none that point at the
            // previous one; the new commands restart at their default factors.
            Commands.Clear();
            
            m_moveFactorCommand = new MoveFactorCommand();
            m_moveFactorCommand.Animator = animator;
            m_moveFactorCommand.Speed = m_moveFactorTransitionSpeed;
            Commands.Add(m_moveFactorCommand);
            
            m_aimFactorCommand = new FactorCommand();
            m_aimFactorCommand.Animator = animator;
            m_aimFactorCommand.Speed = m_aimFactorTransitionSpeed;
            m_aimFactorCommand.ParamHash = AnimationParams.IS_AIMING;
            Commands.Add(m_aimFactorCommand);
            
            m_lookAtFactorCommand = new FactorCommand();
            m_lookAtFactorCommand.Animator = animator;
            // Look-at starts with the rising aim speed; SetLookAt sets its speed each time it
            // changes the target.
            m_lookAtFactorCommand.Speed = m_aimFactorTransitionSpeed;
            m_lookAtFactorCommand.ParamHash = AnimationParams.IS_LOOK_AT;
            Commands.Add(m_lookAtFactorCommand);
        }
   
        /// <summary>
        /// Expresses a world XZ input in the character's frame by projecting it onto the
        /// character's right and forward axes. For example, a character facing world +X given input
        /// (0, 1) along world +Z gets (-1, 0), which is movement to the character's left.
        /// </summary>
        private Vector2 GetRelativeMove(Vector2 axisInput)
        {
            Vector3 localMoveInput = new(axisInput.x, 0, axisInput.y);
           
            Vector3 playerUp = transform.up;
            Vector3 playerRight = Cinemachine.Utility.UnityVectorExtensions.ProjectOntoPlane(transform.right, playerUp);
            Vector3 playerForward = Cinemachine.Utility.UnityVectorExtensions.ProjectOntoPlane(transform.forward, playerUp);
            
            float localMoveX = Vector3.Dot(localMoveInput, playerRight);
            float localMoveZ = Vector3.Dot(localMoveInput, playerForward);
            return new Vector2(localMoveX, localMoveZ);
        }
        
        public void Turn(Vector2 input, float magnitude)
        {
            Vector2 move = GetRelativeMove(input);
            Animator.SetFloat(AnimationParams.TURN_X, move.x);
            Animator.SetFloat(AnimationParams.TURN_Y, move.y);
            Animator.SetFloat(AnimationParams.IS_TURN, magnitude);
        }
        
        public void Move(Vector2 input, float magnitude)
        {
            Vector2 move = GetRelativeMove(input);
            // The magnitude is not written here; the move command applies it on its next Execute,
            // scaled by the current factor.
            m_moveFactorCommand.Magnitude = magnitude;
            Animator.SetFloat(AnimationParams.MOVE_X, move.x);
            Animator.SetFloat(AnimationParams.MOVE_Y, move.y);
        }

        public void LookAt(float yaw, float pitch)
        {
            Animator.SetFloat(AnimationParams.AIM_OFFSET_X, yaw);
            Animator.SetFloat(AnimationParams.AIM_OFFSET_Y, pitch);
        }

        public void Turn(int type)
        {
            Animator.SetInteger(AnimationParams.TURN_TYPE, type);
        }
        
        public void Roll()
        {
            Animator.SetBool(AnimationParams.IS_ROLL_TRIGGER, true);
        }
        
        public void Knockback()
        {
            Animator.SetBool(AnimationParams.IS_KNOCKBACK_TRIGGER, true);
        }

        public void SetStability(bool value)
        {
            Animator.SetBool(AnimationParams.HAS_STABILITY, value);
        }

        public void SetMoveFactor(float factor)
        {
            m_moveFactorCommand.TargetFactor = factor;
        }

        public void SetAim(bool isAim)
        {
            // Raising uses the aim speed and lowering uses the lower speed, so the weight can rise
            // and fall at different rates.
            m_aimFactorCommand.TargetFactor = isAim ? 1f : 0f;
            m_aimFactorCommand.Speed = isAim ? m_aimFactorTransitionSpeed : m_lowerFactorTransitionSpeed;
        }

        public void SetLookAt(bool isLookAt)
        {
            m_lookAtFactorCommand.TargetFactor = isLookAt ? 1f : 0f;
            m_lookAtFactorCommand.Speed = isLookAt ? m_aimFactorTransitionSpeed : m_lowerFactorTransitionSpeed;
        }
    }
}
