/*
 * Moves a visitor by root motion rather than letting the nav agent move the transform. While the
 * agent follows a path, the transform follows the agent and the agent's speed is matched to the
 * animation's speed. Otherwise, the kinematic rigidbody is moved by the animation delta, kept at
 * navmesh height, and the agent is warped back if it has drifted from the body.
 */
using Game.General.Scripts.Player.Base;
using UnityEngine;
using UnityEngine.AI;

public class VisitorMovementLogic : BaseMovementLogic
{
    private Animator      m_animator;
    private Rigidbody     m_rigidbody;
    private NavMeshAgent  m_agent;

    private VisitorAnimationLogic m_visitorAnimationLogic;

    private const float WARP_DELTA_TRESHOLD = 0.1f;
    private const float NAVMESH_SAMPLE_DISTANCE = 2.0f;

    /// <summary>
    /// Negative multipliers are clamped to 0 before reaching the animation logic.
    /// </summary>
    public override float SpeedMultiplier
    {
        set
        {
            m_visitorAnimationLogic.SpeedMultiplier = Mathf.Max(0, value);
        }
    }

    private void Awake()
    {
        m_animator = GetComponent<Animator>();
        m_rigidbody = GetComponent<Rigidbody>();
        m_agent = GetComponent<NavMeshAgent>();
        m_visitorAnimationLogic = GetComponent<VisitorAnimationLogic>();

        // The agent only computes nextPosition, and OnAnimatorMove decides where the transform
        // goes; a kinematic, gravity-free body is moved only through MovePosition.
        m_agent.updatePosition = false;
        m_rigidbody.isKinematic = true;
        m_rigidbody.useGravity = false;
        m_rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        m_rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
    }

    public override void Move(Vector2 axis)
    {
        m_visitorAnimationLogic.Move(axis);
    }

    /// <summary>
    /// Called by Unity instead of applying root motion itself, so every positional change of the
    /// visitor passes through here.
    /// </summary>
    void OnAnimatorMove()
    {
        if (!m_agent.isStopped && m_agent.hasPath)
        {
            transform.position = m_agent.nextPosition;
            
            float deltaTime = Time.deltaTime;
            // The agent speed follows the animation: a root motion delta of 0.05 units over a
            // frame of 0.0167 s gives about 3 units per second. A zero deltaTime sets the speed to
            // 0 instead of dividing by zero.
            m_agent.speed = (deltaTime > 0.0f) ? (m_animator.deltaPosition / Time.deltaTime).magnitude : 0.0f;
        }
        else
        {            
            // warping rigidbody preserve velocity, don't let this happen
            Vector3 position = m_rigidbody.position + m_animator.deltaPosition;

            // Height comes from the navmesh within 2 units of the current transform position; if
            // none is found, the root motion height is kept.
            if (NavMesh.SamplePosition(transform.position, out NavMeshHit hit, NAVMESH_SAMPLE_DISTANCE, NavMesh.AllAreas))
            {
                position.y = hit.position.y;
            }
            
            m_rigidbody.MovePosition(position);

            // The threshold is compared against a squared distance, so the agent is warped when it
            // is more than about 0.32 units from the transform.
            if (Vector3.SqrMagnitude(m_agent.nextPosition - transform.position) > WARP_DELTA_TRESHOLD)
            {
                m_agent.Warp(transform.position);
            }
        }
    }
}
