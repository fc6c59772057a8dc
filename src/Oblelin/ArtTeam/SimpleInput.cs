/*
 * Turns two input actions into Animator booleans for a character whose motion comes from the
 * Animator and root motion. The input callbacks only record flags and turn the object toward the
 * stick direction. Update then calls Move, which reads IsRunning and IsJumping back from the
 * Animator, writes them only when they differ from the flags, and holds a jump for about one
 * second.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.ArtTeam
{
    public class SimpleInput : MonoBehaviour
    {
        [SerializeField] private InputAction m_Movement;
        [SerializeField] private InputAction m_Jump;

        /// <summary>
        /// Taken from the same GameObject in Awake and used every frame by Move, so an Animator
        /// must be present.
        /// </summary>
        private Animator m_Character;
        private bool m_HasMovement;
        private bool m_HasJump;
    
        private Vector3 m_CurrentMovement;

        private bool m_IsRunning;
        private int m_RunningId;
        
        private bool m_IsJumping;
        private int m_JumpingId;
        
        /// <summary>
        /// Counts down the seconds of the current jump. It is reset to 1.0 only while the Animator
        /// reports that the character is not jumping.
        /// </summary>
        private float m_JumpTimer;        

        private void Awake()
        {
            // The callbacks are attached here, but the actions are enabled only in OnEnable, so
            // input reaches them only while the component is enabled.
            m_Movement.performed += ctx =>
            {
                Vector2 input = ctx.ReadValue<Vector2>();
            
                m_HasMovement = true;
            
                HandleDirection(input);
            };
        
            m_Movement.canceled += ctx =>
            {
                m_HasMovement = false;
            
                HandleDirection(Vector2.zero);
            };
        
            m_Jump.performed += ctx =>
            {
                HandleJump();
            };

            m_Character = GetComponent<Animator>();
        
            m_RunningId = Animator.StringToHash("IsRunning");
            m_JumpingId = Animator.StringToHash("IsJumping");
        }
    
        private void Update()
        {
            Move();
        }

        private void OnEnable()
        {
            m_Movement.Enable();
            m_Jump.Enable();
        }

        private void OnDisable()
        {
            m_Movement.Disable();
            m_Jump.Disable();
        }
    
        private void HandleDirection(Vector2 axis)
        {
            // Stick x stays world x and stick y becomes world z, with no height. For example,
            // input (0, 1) turns the object to face +z.
            m_CurrentMovement.x = axis.x;
            m_CurrentMovement.y = 0.0f;
            m_CurrentMovement.z = axis.y;

            transform.LookAt(transform.position + m_CurrentMovement);
        }

        private void HandleJump()
        {
            m_HasJump = true;
        }

        //movement handled in Animator and RootMotion
        private void Move()
        {
            // The current values are read back so that SetBool runs only when the state changes.
            m_IsRunning = m_Character.GetBool(m_RunningId);
            m_IsJumping = m_Character.GetBool(m_JumpingId);
        
            if (m_HasMovement)
            {
                if (!m_IsRunning)
                {
                    m_Character.SetBool(m_RunningId, true);
                }
            }
            else
            {
                if (m_IsRunning)
                {
                    m_Character.SetBool(m_RunningId, false);
                }
            }

            // A press during an active jump has no effect because m_HasJump is already true.
            if (m_HasJump)
            {
                if (!m_IsJumping)
                {
                    m_Character.SetBool(m_JumpingId, true);
                    // Example: at 60 frames per second the timer drops by about 0.0167 per frame
                    // and goes below zero after roughly 60 frames. Then m_HasJump clears, and the
                    // next frame sets IsJumping back to false.
                    m_JumpTimer = 1.0f;
                }

                m_JumpTimer -= Time.deltaTime;

                if (m_JumpTimer < 0.0f)
                {
                    m_HasJump = false;
                    m_JumpTimer = 0.0f;
                }
            }
            else
            {
                if (m_IsJumping)
                {
                    m_Character.SetBool(m_JumpingId, false);
                }
            }
        }
    }
}
