/*
 * Drives a melee chaser. Each frame it takes a target from the threat manager or the closest
 * search, drops it beyond aggro range, and moves toward it with a NavMeshAgent until 1.5
 * horizontal units away. The body is turned by hand rather than by the agent, and legs, body and
 * head are animated procedurally. Only the Chasing state is handled.
 */
using UnityEngine;
using UnityEngine.AI;

public class SwarmerEnemyLogic : PrototypeEnemyLogic
{
    private const float ROTATION_SPEED = 2f;
    private const float CHASE_ANIM_SPEED = 5f;

    private const float TARGET_DISTANCE = 1.5f;

    private const float BODY_BREATHING_OFFSET = 5f;
    private const float HEAD_BREATHING_OFFSET = 7.5f;
    private const float BREATHING_SPEED = 0.5f;

    private const float CHARGE_TARGETTING_ANIM_LEG_ANGLE = -30f;

    private const float FRONT_LEFT_LEG_ANIM_ANGLE = 30f;
    private const float BACK_LEFT_LEG_ANIM_ANGLE = -20f;

    private const float FRONT_RIGHT_LEG_ANIM_ANGLE = -30f;
    private const float BACK_RIGHT_LEG_ANIM_ANGLE = 20f;

    private GameObject m_target;

    [SerializeField]
    private GameObject m_head;
    [SerializeField]
    private GameObject m_body;
    [SerializeField]
    private GameObject m_frontLeftLeg;
    [SerializeField]
    private GameObject m_backLeftLeg;
    [SerializeField]
    private GameObject m_frontRightLeg;
    [SerializeField]
    private GameObject m_backRightLeg;

    private NavMeshAgent m_navMeshAgent;

    /// <summary>
    /// Starts in Chasing so the first update with a target runs the chase.
    /// </summary>
    private SwarmerEnemyState m_swarmerEnemyState = SwarmerEnemyState.Chasing;

    private void Start()
    {
        m_navMeshAgent = GetComponent<NavMeshAgent>();
        m_navMeshAgent.updateRotation = false;
    }

    private void Update()
    {
        if (!m_target)
        {
            Transform mostThreateningTarget = m_threatManager.GetMostThreateningTarget();
            
            if (mostThreateningTarget)
            {
                m_target = mostThreateningTarget.gameObject;
            }
            else
            {
                m_target = GetClosestTarget();
            }

            // With no target, nothing moves or animates that frame.
            if (!m_target) return;
        }

        // Compares squared distances: with an aggro range of 10, a target at 10 units or more is
        // dropped.
        if ((transform.position - m_target.transform.position).sqrMagnitude >= m_aggroRange * m_aggroRange)
        {
            m_target = null;
            return;
        }

        switch (m_swarmerEnemyState)
        {
            case SwarmerEnemyState.Chasing:
                UpdateChaseBehaviour();
                break;
        }
    }

    private void UpdateChaseBehaviour()
    {
        float distance = GetDistanceWithTarget(m_target.transform.position);
        // Height is ignored, so a target at 1.5 units horizontally stops the agent even if it is
        // above or below.
        if (distance < TARGET_DISTANCE)
        {
            m_navMeshAgent.isStopped = true;
            // Clears the velocity as well as stopping the agent.
            m_navMeshAgent.velocity = Vector3.zero;
        }
        else
        {
            m_navMeshAgent.isStopped = false;
            m_navMeshAgent.SetDestination(m_target.transform.position);

            // Legs animate only while the agent is moving.
            RotateLegs(CHASE_ANIM_SPEED);
        }

        RotateTowardsTarget(m_target.transform.position);

        SimulateBreathing();
    }

    private float GetDistanceWithTarget(Vector3 target)
    {
        target.y = transform.position.y;
        return Vector3.Distance(target, transform.position);
    }

    private void RotateTowardsTarget(Vector3 targetPos)
    {
        // Leveling the target keeps the turn about the vertical axis, with forward aimed at the
        // negated direction.
        targetPos.y = transform.position.y;

        Vector3 targetDir = targetPos - transform.position;
        float step = ROTATION_SPEED * Time.deltaTime;
        Vector3 newDir = Vector3.RotateTowards(transform.forward, -targetDir, step, 0f);
        transform.rotation = Quaternion.LookRotation(newDir);
    }

    private void SimulateBreathing()
    {
        Vector3 bodyPos = m_body.transform.position;
        // Each frame adds a small sine-scaled offset, giving a body bob of about ±0.1 units at
        // frequency 5.
        bodyPos.y += Mathf.Sin(Time.time * CHASE_ANIM_SPEED) * Time.deltaTime * BREATHING_SPEED;
        m_body.transform.position = bodyPos;

        Vector3 headPos = m_head.transform.position;
        headPos.y += Mathf.Sin(Time.time * HEAD_BREATHING_OFFSET) * Time.deltaTime * BREATHING_SPEED;
        m_head.transform.position = headPos;
    }

    private void RotateLegs(float animationSpeed)
    {
        // Diagonal leg pairs share a sign and swing together at the given frequency.
        m_frontLeftLeg.transform.localRotation = Quaternion.Euler(FRONT_LEFT_LEG_ANIM_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0f, 0f);
        m_backLeftLeg.transform.localRotation = Quaternion.Euler(BACK_LEFT_LEG_ANIM_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0f, 0f);
        m_frontRightLeg.transform.localRotation = Quaternion.Euler(FRONT_RIGHT_LEG_ANIM_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0f, 0f);
        m_backRightLeg.transform.localRotation = Quaternion.Euler(BACK_RIGHT_LEG_ANIM_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0f, 0f);
    }

    private void RotateFrontLeg(float animationSpeed)
    {
        m_frontRightLeg.transform.localRotation = Quaternion.Euler(FRONT_RIGHT_LEG_ANIM_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0f, 0f);
    }

    protected override void Die()
    {
        base.Die();
    }
}
