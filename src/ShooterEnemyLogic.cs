/*
 * Drives a ranged enemy that keeps its distance. Each frame it measures the horizontal gap to its
 * target, then flees below 4 units, holds still between 4 and 8, and chases beyond 8. It fires
 * within 10 units on a cooldown. The NavMeshAgent handles movement, while body and head rotation
 * are done by hand.
 */
using UnityEngine;
using UnityEngine.AI;

public class ShooterEnemyLogic : PrototypeEnemyLogic
{
    private const float ROTATION_SPEED = 2f;
    private const float DANGER_DISTANCE = 4f;
    private const float TARGET_DISTANCE = 8f;
    private const float ATTACK_RANGE = 10f;

    private const float MAX_SHOT_COOLDOWN = 0.25f;

    private const int DAMAGE = 10;
    private const float PROJECTILE_SPEED = 15f;
    private const float PROJECTILE_RANGE = 15f;
    private const RangedWeaponImpactType RANGED_WEAPON_IMPACT_TYPE = RangedWeaponImpactType.DestroyOnHit;

    private const float HEAD_BREATHING_OFFSET = 7.5f;
    private const float BREATHING_SPEED = 0.5f;

    private GameObject m_target;

    [SerializeField]
    private GameObject m_head;

    private NavMeshAgent m_navMeshAgent;

    private ShooterEnemyState m_shooterEnemyState;

    [SerializeField]
    private LayerMask m_layerMask;

    [SerializeField]
    private Transform m_projectileSpawn;
    [SerializeField]
    private GameObject m_projectile;

    private float m_shotCooldown;

    private void Start()
    {
        m_navMeshAgent = GetComponent<NavMeshAgent>();
        // Stops the agent from turning the body, because RotateTowardsDestination sets the
        // rotation itself.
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

            // With no target, the whole update is skipped.
            if (!m_target) return;
        }

        if ((transform.position - m_target.transform.position).sqrMagnitude >= m_aggroRange * m_aggroRange)
        {
            m_target = null;
            return;
        }

        switch (m_shooterEnemyState)
        {
            case ShooterEnemyState.Chasing:
                UpdateChaseBehaviour();
                break;
        }
    }

    private Vector3 CalculateSafePosition()
    {
        // Mirrors the target through the shooter on the horizontal plane. Example: self (0,0,0)
        // and target (2,0,1) give destination (-2,0,-1).
        Vector3 direction = transform.position - m_target.transform.position;
        direction.y = 0;

        return transform.position + direction;
    }

    private void UpdateChaseBehaviour()
    {
        float distance = GetDistanceWithTarget(m_target.transform.position);
        // Bands by horizontal distance: under 4 flee, under 8 hold, otherwise chase. A gap of 6
        // stops the agent and only turns it.
        if (distance < DANGER_DISTANCE)
        {
            m_navMeshAgent.isStopped = false;
            m_navMeshAgent.SetDestination(CalculateSafePosition());

            RotateTowardsDestination(m_navMeshAgent.destination);
        }
        else if (distance < TARGET_DISTANCE)
        {
            m_navMeshAgent.isStopped = true;
            // Zeroes the velocity as well as stopping path following.
            m_navMeshAgent.velocity = Vector3.zero;

            RotateTowardsDestination(m_target.transform.position);
        }
        else
        {
            m_navMeshAgent.isStopped = false;
            m_navMeshAgent.SetDestination(m_target.transform.position);

            RotateTowardsDestination(m_navMeshAgent.destination);
        }

        if (distance < ATTACK_RANGE)
        {
            UpdateShootingLogics();
        }

        RotateHeadTowardsTarget(m_target.transform.position);

        // Aims the spawn point one unit above the target's origin.
        Vector3 target = m_target.transform.position;
        target.y += 1f;

        m_projectileSpawn.transform.LookAt(target);

        SimulateBreathing();
    }

    private float GetDistanceWithTarget(Vector3 target)
    {
        target.y = transform.position.y;
        return Vector3.Distance(target, transform.position);
    }

    private void RotateTowardsDestination(Vector3 destinationPos)
    {
        destinationPos.y = transform.position.y;

        Vector3 targetDir = destinationPos - transform.position;
        float step = ROTATION_SPEED * Time.deltaTime;
        // Turns forward toward the negated direction, at most 2 radians per second.
        Vector3 newDir = Vector3.RotateTowards(transform.forward, -targetDir, step, 0f);
        transform.rotation = Quaternion.LookRotation(newDir);
    }

    private void RotateHeadTowardsTarget(Vector3 targetPos)
    {
        // Levels the target to the head's height so the head turns only about the vertical axis.
        targetPos.y = m_head.transform.position.y;

        Vector3 targetDir = targetPos - m_head.transform.position;
        float step = ROTATION_SPEED * Time.deltaTime;
        Vector3 newDir = Vector3.RotateTowards(m_head.transform.forward, -targetDir, step, 0f);
        m_head.transform.rotation = Quaternion.LookRotation(newDir);
    }

    private void SimulateBreathing()
    {
        Vector3 headPos = m_head.transform.position;
        headPos.y += Mathf.Sin(Time.time * HEAD_BREATHING_OFFSET) * Time.deltaTime * BREATHING_SPEED;
        m_head.transform.position = headPos;
    }

    private void UpdateShootingLogics()
    {
        // The cooldown starts at 0, so the first frame in range fires at once and resets it to
        // 0.25. The timer counts down only while in range, so at 60 frames per second that gives
        // about four shots per second.
        if (m_shotCooldown >= 0)
        {
            m_shotCooldown -= Time.deltaTime;

            if (m_shotCooldown <= 0)
            {
                Shoot();

                m_shotCooldown = MAX_SHOT_COOLDOWN;
            }
        }
    }

    public virtual void Shoot()
    {
        GameObject projectileObject = Instantiate(m_projectile, m_projectileSpawn.position, m_projectileSpawn.rotation);

        ProjectileLogic projectile = projectileObject.GetComponent<ProjectileLogic>();

        // A prefab without ProjectileLogic is still spawned but never set up.
        if (projectile)
        {
            projectile.Setup(gameObject, DAMAGE, DAMAGE, PROJECTILE_SPEED, PROJECTILE_RANGE, m_layerMask, RANGED_WEAPON_IMPACT_TYPE, 0f, false);
        }
    }
}
