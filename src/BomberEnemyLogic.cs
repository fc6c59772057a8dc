/*
 * Flying enemy that each frame picks a target, taking the threat manager's most threatening target
 * first and the closest target otherwise. It drops the target once it lies outside the aggro
 * range. Distance checks and movement are horizontal only. Beyond 4 units it advances, and within
 * 10 units it fires on a cooldown, so between those distances it does both. Wing flapping and a
 * breathing bob run every frame, with or without a target.
 */
using System;
using Oblelin.Engine;
using UnityEngine;

public class BomberEnemyLogic : PrototypeEnemyLogic
{
    #region constants

    private const float FLYING_SPEED = 7f;
    private const float TARGET_DISTANCE = 4f;
    private const float ROTATION_SPEED = 2f;
    private const float MIN_CIRCLING_SPEED = 0.5f;
    private const float MAX_CIRCLING_SPEED = 1.5f;

    private const float ATTACK_RANGE = 10;
    private const float MAX_SHOT_COOLDOWN = 0.25f;
    private const int DAMAGE = 10;
    private const float PROJECTILE_SPEED = 7;
    private const float PROJECTILE_RANGE = 10;
    private const RangedWeaponImpactType RANGED_WEAPON_IMPACT_TYPE = RangedWeaponImpactType.DestroyOnHit;
    private const float BODY_BREATHING_OFFSET = 5f;
    private const float HEAD_BREATHING_OFFSET = 7.5f;
    private const float BREATHING_SPEED = 0.5f;
    private const float WING_FLAP_ANGLE = 30f;
    #endregion
    
    private GameObject m_target;
    [SerializeField]
    private GameObject m_head;
    [SerializeField]
    private GameObject m_body;
    [SerializeField]
    private GameObject m_leftWing;
    [SerializeField]
    private GameObject m_rightWing;
    [SerializeField]
    private LayerMask m_layerMask;
    
    [SerializeField]
    private Transform m_projectileSpawn;
    [SerializeField]
    private GameObject m_projectile;

    private float m_shotCooldown;

    #region Unity Callbacks

    private void Update()
    {
        if (!m_target)
        {
            Transform targetMostThreatening = m_threatManager.GetMostThreateningTarget();
            
            if (targetMostThreatening)
            {
                m_target = targetMostThreatening.gameObject;
            }
            else
            {
                m_target = GetClosestTarget();
            }
        }

        // Squared distances avoid a square root. A target dropped here may be picked again on the
        // next frame by the search above.
        if (m_target != null && (transform.position - m_target.transform.position).sqrMagnitude >=
            m_aggroRange * m_aggroRange)
        {
            m_target = null;
        }
        
        UpdateFlyingBehaviour();
    }

    #endregion
    
    #region Flying Behaviours

    private void UpdateFlyingBehaviour()
    {
        if (m_target != null)
        {
            float distance = GetDistanceWithTarget(m_target.transform.position);
            if (distance > TARGET_DISTANCE)
            {
                FlyTowardsTarget(m_target.transform.position);
            }

            if (distance < ATTACK_RANGE)
            {
                UpdateShootingLogics();
            }
            
            RotateTowardsTarget(m_target.transform.position);
            m_projectileSpawn.transform.LookAt(m_target.transform);
        }
        
        FlapWings(FLYING_SPEED);
        SimulateBreathing();
    }

    private void FlyTowardsTarget(Vector3 target)
    {
        Vector3 targetDir = target - transform.position;
        targetDir = targetDir.normalized;
        // Y is zeroed after normalizing, so vertical offset slows horizontal travel: a direction
        // of (0.6, 0.8, 0) becomes (0.6, 0, 0), moving 4.2 units per second instead of 7.
        targetDir.y = 0;
        transform.Translate(targetDir * (FLYING_SPEED * Time.deltaTime), Space.World);
    }

    private void FlyAroundTarget(Vector3 target)
    {
        target.y = this.transform.position.y;
        // Orbits the vertical axis through the target, taken at this object's height, by a random
        // 0.5 to 1.5 degrees per call.
        transform.RotateAround(target, Vector3.up, UnityEngine.Random.Range(MIN_CIRCLING_SPEED, MAX_CIRCLING_SPEED));
    }

    #endregion

    private float GetDistanceWithTarget(Vector3 target)
    {
        target.y = this.transform.position.y;
        return Vector3.Distance(target, this.transform.position);
    }

    private void RotateTowardsTarget(Vector3 targetPos, float rotation = ROTATION_SPEED, bool forceY = true)
    {
        if (forceY)
        {
            targetPos.y = this.transform.position.y;
        }
        Vector3 targetDir = (targetPos - this.transform.position);
        float step = rotation * Time.deltaTime;
        // Turns forward toward the direction pointing away from the target, by at most 2 radians
        // per second. The zero magnitude delta leaves the vector's length unchanged.
        Vector3 newDir = Vector3.RotateTowards(this.transform.forward, -targetDir, step, 0.0F);
        this.transform.rotation = Quaternion.LookRotation(newDir);
    }
    
    private void SimulateBreathing()
    {
        Vector3 position = m_body.transform.position;
        // Adding sin(5t) scaled by frame time integrates to a bounded bob rather than a drift. The
        // body stays within roughly 0.1 units of its start (0.5 / 5), and the head within about
        // 0.067 (0.5 / 7.5).
        position.y += Mathf.Sin(Time.time * BODY_BREATHING_OFFSET) * (Time.deltaTime * BREATHING_SPEED);
        m_body.transform.position = position;
        
        position = m_head.transform.position;
        position.y += Mathf.Sin(Time.time * HEAD_BREATHING_OFFSET) * (Time.deltaTime * BREATHING_SPEED);
        m_head.transform.position = position;
    }

    private void FlapWings(float animationSpeed)
    {
        // Both wings share one sine with a period of about 0.9 s at speed 7. Opposite z signs make
        // them swing as mirror images, up to 30 degrees each.
        float angle = WING_FLAP_ANGLE * Mathf.Sin(Time.time * animationSpeed);
        m_leftWing.transform.localRotation = Quaternion.Euler(0, 0, -angle);
        m_rightWing.transform.localRotation = Quaternion.Euler(0, 0, angle);
    }

    #region Attack Callbacks

    protected override void Die()
    {
        base.Die();
    }

    #endregion

    #region Ranged Attacks

    private void UpdateShootingLogics()
    {
        // The cooldown starts at 0, so the first frame in range passes this check, goes negative
        // and fires at once. Afterwards it counts down from 0.25 only on frames within range, and
        // it is never left negative.
        if (m_shotCooldown >= 0)
        {
            //shooting time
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
        // Spawns at the spawn point, which UpdateFlyingBehaviour aimed at the target with LookAt.
        // An instance without a ProjectileLogic component is left unconfigured.
        GameObject projectile = Instantiate(m_projectile, m_projectileSpawn.position, m_projectileSpawn.rotation);

        ProjectileLogic projectileLogic = projectile.GetComponent<ProjectileLogic>();
        if (projectileLogic)
        {
            projectileLogic.Setup(gameObject, DAMAGE, DAMAGE, PROJECTILE_SPEED, ATTACK_RANGE, m_layerMask, 
                RangedWeaponImpactType.DestroyOnHit,0, false);
        }
    }

    #endregion
}
