/*
 * Moves a NavMeshAgent to the point under a left mouse click and drives animator parameters from
 * the agent's desired velocity; root motion from the animator feeds back into the agent.
 */
using Oblelin.Engine;
using Oblelin.Game.Input;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;

namespace Oblelin.Game.AI
{
    public class ClickToMoveController : MonoBehaviour
    {
        [SerializeField]
        private float m_dampTime = 0.2f;
        [SerializeField]
        private AnimatorParameter m_speedParam;
        [SerializeField]
        private AnimatorParameter m_directionParam;
        [SerializeField]
        private AnimatorParameter m_directionSmoothedParam;
        [SerializeField]
        private AnimatorParameter m_runParam;
        [SerializeField]
        private bool m_run = false;

        private NavMeshAgent m_agent;
        private Animator m_animator;

        private float m_speed;
        private float m_direction;

        private const float RAYCAST_DIST = 100;
        
        private void Start()
        {
            m_agent = GetComponent<NavMeshAgent>();
            m_animator = GetComponent<Animator>();
            // The agent does not rotate the transform; OnAnimatorMove copies the animator's root
            // rotation instead.
            m_agent.updateRotation = false;
        }

        // Update is called once per frame
        void Update()
        {
            // Vector3.Angle is unsigned, so the sign comes from the dot product with
            // transform.right: desired velocity straight right gives 90, straight left gives -90.
            m_direction = Vector3.Angle(transform.forward, m_agent.desiredVelocity) *
                        Mathf.Sign(Vector3.Dot(m_agent.desiredVelocity, transform.right));
            m_speed = m_agent.desiredVelocity.magnitude;
            
            m_animator.SetFloat(m_directionParam, m_direction);
            m_animator.SetFloat(m_directionSmoothedParam, m_direction, m_dampTime, Time.deltaTime);
            m_animator.SetFloat(m_speedParam, m_speed);
            m_animator.SetBool(m_runParam, m_run);
            
            if (Mouse.current.leftButton.wasPressedThisFrame)
            {
                // A click whose ray hits nothing within 100 units leaves the destination
                // unchanged.
                if (Physics.Raycast(Camera.main.ScreenPointToRay(InputManager.MousePosition), out var hit, RAYCAST_DIST))
                {
                    m_agent.destination = hit.point;
                }
            }
        }

        void OnAnimatorMove()
        {
            // Skips the velocity update when deltaTime is zero, which would divide by zero, but
            // still applies the rotation.
            if (Time.deltaTime > 0f)
            {
                m_agent.velocity = m_animator.deltaPosition /Time.deltaTime;
            }
            transform.rotation = m_animator.rootRotation;
        }
    }
}
