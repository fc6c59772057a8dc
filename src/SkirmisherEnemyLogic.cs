/*
 * Drives a melee-and-ranged enemy with three states. While Chasing, it follows its target to 6
 * units and shoots within 10. Depending on its type, it then moves to DetonateTargetting, where a
 * decal fades in over one second to mark the blast point. A proximity detonator explodes in place
 * when the decal is full. A kamikaze charger leaves the decal at the target's last position and
 * runs at double speed until within 2 units, then explodes. Die removes the decal and spawns a
 * timed explosion effect.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.VFX;

public class SkirmisherEnemyLogic : PrototypeEnemyLogic
{
    private const float ROTATION_SPEED = 2f;
    private const float CHASE_ANIM_SPEED = 5f;
    private const float CHARGE_ANIM_SPEED = 20f;
    private const float MAX_TARGET_TIME = 1f;
    private const float TARGET_DISTANCE = 6f;

    private const float CHARGE_SPEED_MULTIPLIER = 2f;
    private const float CHARGE_TARGET_MIN_DISTANCE = 2f;

    private const float DETONATE_HEALTH_PERCENTAGE = 30f;
    private const float DETONATION_RANGE = 2f;

    private const float EXPLOSION_VFX_LIFETIME = 3f;

    private const float ATTACK_RANGE = 10f;
    private const float MAX_SHOT_COOLDOWN = 0.25f;

    private const int DAMAGE = 10;
    private const float PROJECTILE_SPEED = 15f;
    private const float PROJECTILE_RANGE = 15f;
    private const RangedWeaponImpactType RANGED_WEAPON_IMPACT_TYPE = RangedWeaponImpactType.DestroyOnHit;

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

    private SkirmisherEnemyState m_skirmisherEnemyState;

    [SerializeField]
    private DecalProjector m_decalProjector;
    private float m_navMeshAgentDefaultSpeed;

    [SerializeField]
    private LayerMask m_layerMask;

    [SerializeField]
    private Transform m_projectileSpawn;
    [SerializeField]
    private GameObject m_projectile;

    private float m_shotCooldown;

    [SerializeField]
    private VisualEffect m_explosionVFX;

    [SerializeField]
    private SkirmisherType m_skirmisherType = SkirmisherType.ProximityDetonator;

    private void Start()
    {
        m_navMeshAgent = GetComponent<NavMeshAgent>();
        m_navMeshAgent.updateRotation = false;
        // Saved so the charge speed can be derived as a multiple of it.
        m_navMeshAgentDefaultSpeed = m_navMeshAgent.speed;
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

            if (!m_target) return;
        }

        // Losing the target also stops the update for the targetting and charging states, pausing
        // the detonation.
        if ((transform.position - m_target.transform.position).sqrMagnitude >= m_aggroRange * m_aggroRange)
        {
            m_target = null;
            return;
        }

        switch (m_skirmisherEnemyState)
        {
            case SkirmisherEnemyState.Chasing:
                UpdateChaseBehaviour();
                break;
            case SkirmisherEnemyState.DetonateTargetting:
                UpdateDetonateTargettingBehaviour();
                break;
            case SkirmisherEnemyState.DetonateCharging:
                UpdateDetonateChargingBehaviour();
                break;
        }
    }

    private void UpdateChaseBehaviour()
    {
        float distance = GetDistanceWithTarget(m_target.transform.position);
        // The agent halts at 6 units, and leg animation runs only while it is moving.
        if (distance < TARGET_DISTANCE)
        {
            m_navMeshAgent.isStopped = true;
            m_navMeshAgent.velocity = Vector3.zero;
        }
        else
        {
            m_navMeshAgent.isStopped = false;
            m_navMeshAgent.SetDestination(m_target.transform.position);

            RotateLegs(CHASE_ANIM_SPEED);
        }

        if (distance < ATTACK_RANGE)
        {
            UpdateShootingLogics();
        }

        RotateTowardsTarget(m_target.transform.position);

        Vector3 target = m_target.transform.position;
        target.y += 1f;

        m_projectileSpawn.transform.LookAt(target);

        SimulateBreathing();

        switch (m_skirmisherType)
        {
            case SkirmisherType.ProximityDetonator:
                // The agent itself stops at 6 units, so this 2-unit check depends on the gap
                // closing some other way, such as the target moving in.
                if (distance < DETONATION_RANGE)
                {
                    m_skirmisherEnemyState = SkirmisherEnemyState.DetonateTargetting;
                }
                break;
            case SkirmisherType.KamikazeCharger:
                // With 200 maximum health, dropping below 60 (30 percent) starts targetting.
                if (GetHealthPercentage() < DETONATE_HEALTH_PERCENTAGE)
                {
                    m_skirmisherEnemyState = SkirmisherEnemyState.DetonateTargetting;
                }
                break;
        }
    }

    private void UpdateDetonateTargettingBehaviour()
    {
        m_navMeshAgent.isStopped = true;

        RotateTowardsTarget(m_target.transform.position);
        SimulateBreathing();

        RotateFrontLeg(CHARGE_ANIM_SPEED);

        m_decalProjector.gameObject.SetActive(true);

        if (m_skirmisherType == SkirmisherType.KamikazeCharger)
        {
            // For the charger, the decal follows the target every frame until the fade completes.
            m_decalProjector.transform.position = m_target.transform.position;
        }
        else if (m_skirmisherType == SkirmisherType.ProximityDetonator)
        {
            m_decalProjector.transform.position = transform.position;
        }

        // The fade grows by deltaTime over one second, so it fills in about one second of frames
        // starting from its current value.
        m_decalProjector.fadeFactor += Time.deltaTime / MAX_TARGET_TIME;

        if (m_decalProjector.fadeFactor >= 1f)
        {
            // Detaching stops the decal from following the skirmisher, which leaves the charge
            // destination fixed in the world.
            m_decalProjector.transform.parent = null;

            if (m_skirmisherType == SkirmisherType.KamikazeCharger)
            {
                m_skirmisherEnemyState = SkirmisherEnemyState.DetonateCharging;
                // Doubles the speed saved in Start, so a default speed of 3.5 becomes 7.
                m_navMeshAgent.speed = m_navMeshAgentDefaultSpeed * CHARGE_SPEED_MULTIPLIER;
            }
            else if (m_skirmisherType == SkirmisherType.ProximityDetonator)
            {
                Die();
            }
        }
    }

    private void UpdateDetonateChargingBehaviour()
    {
        m_navMeshAgent.isStopped = false;
        // The agent paths to the fixed decal position, not to the live target.
        m_navMeshAgent.SetDestination(m_decalProjector.transform.position);

        RotateTowardsTarget(m_decalProjector.transform.position);
        SimulateBreathing();

        RotateLegs(CHARGE_ANIM_SPEED);

        float distance = GetDistanceWithTarget(m_decalProjector.transform.position);
        if (distance < CHARGE_TARGET_MIN_DISTANCE)
        {
            Die();
        }
    }

    private float GetDistanceWithTarget(Vector3 target)
    {
        target.y = transform.position.y;
        return Vector3.Distance(target, transform.position);
    }

    private void RotateTowardsTarget(Vector3 targetPos)
    {
        targetPos.y = transform.position.y;

        Vector3 targetDir = targetPos - transform.position;
        float step = ROTATION_SPEED * Time.deltaTime;
        Vector3 newDir = Vector3.RotateTowards(transform.forward, -targetDir, step, 0f);
        transform.rotation = Quaternion.LookRotation(newDir);
    }

    private void SimulateBreathing()
    {
        Vector3 bodyPos = m_body.transform.position;
        // The body bobs at CHASE_ANIM_SPEED and the head at 7.5, so the two drift in and out of
        // phase.
        bodyPos.y += Mathf.Sin(Time.time * CHASE_ANIM_SPEED) * Time.deltaTime * BREATHING_SPEED;
        m_body.transform.position = bodyPos;

        Vector3 headPos = m_head.transform.position;
        headPos.y += Mathf.Sin(Time.time * HEAD_BREATHING_OFFSET) * Time.deltaTime * BREATHING_SPEED;
        m_head.transform.position = headPos;
    }

    private void RotateLegs(float animationSpeed)
    {
        // Front-left and back-right share a sign, as do front-right and back-left, so diagonal
        // legs swing together.
        m_frontLeftLeg.transform.localRotation = Quaternion.Euler(FRONT_LEFT_LEG_ANIM_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0f, 0f);
        m_backLeftLeg.transform.localRotation = Quaternion.Euler(BACK_LEFT_LEG_ANIM_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0f, 0f);
        m_frontRightLeg.transform.localRotation = Quaternion.Euler(FRONT_RIGHT_LEG_ANIM_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0f, 0f);
        m_backRightLeg.transform.localRotation = Quaternion.Euler(BACK_RIGHT_LEG_ANIM_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0f, 0f);
    }

    private void RotateFrontLeg(float animationSpeed)
    {
        // Only the front-right leg moves, at a charge frequency of 20 (a period of about 0.31 s).
        m_frontRightLeg.transform.localRotation = Quaternion.Euler(FRONT_RIGHT_LEG_ANIM_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0f, 0f);
    }

    protected override void Die()
    {
        // The decal may already be detached, so it is destroyed here because destroying the
        // skirmisher would not remove it. The effect copy is removed after three seconds.
        Destroy(m_decalProjector.gameObject);
        Destroy(Instantiate(m_explosionVFX, transform.position, transform.rotation).gameObject, EXPLOSION_VFX_LIFETIME);
        base.Die();
    }

    private void UpdateShootingLogics()
    {
        // Firing follows the same cooldown as the shooter: the first shot comes at once, then one
        // every 0.25 s while in range.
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

        if (projectile)
        {
            projectile.Setup(gameObject, DAMAGE, DAMAGE, PROJECTILE_SPEED, PROJECTILE_RANGE, m_layerMask, RANGED_WEAPON_IMPACT_TYPE, 0f, false);
        }
    }
}
