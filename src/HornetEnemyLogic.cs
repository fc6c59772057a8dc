/*
 * Drives a flying enemy through two states. While Flying, it picks a target from the inherited
 * threat manager or the closest-target search, flies toward it horizontally, then circles it while
 * a charge timer builds. Once the timer passes three seconds it switches to DiveAttacking and
 * starts a coroutine that dives at the target and climbs back out past it. During the dive, Update
 * only animates wings and breathing, and the coroutine hands control back by restoring Flying.
 */
using System.Collections;
using UnityEngine;

public class HornetEnemyLogic : PrototypeEnemyLogic
{
    private const float FLYING_SPEED = 7f;
    private const float DIVING_SPEED = 10f;
    private const float ROTATION_SPEED = 2f;
    private const float DIVE_ROTATION_SPEED = 10f;
    private const float TARGET_DISTANCE = 4f;

    private const float MIN_CIRCLING_SPEED = 0.5f;
    private const float MAX_CIRCLING_SPEED = 1.5f;

    private const float DESTINATION_MIN_OFFSET = 0.5f;

    private const float MAX_DIVE_CHARGE_TIME = 3f;
    private const float DIVE_TARGET_Y_OFFSET = 1f;

    private const float BODY_BREATHING_OFFSET = 5f;
    private const float HEAD_BREATHING_OFFSET = 7.5f;
    private const float BREATHING_SPEED = 0.5f;
    private const float WING_FLAP_ANGLE = 30f;

    private GameObject m_target;

    [SerializeField]
    private GameObject m_head;
    [SerializeField]
    private GameObject m_body;
    [SerializeField]
    private GameObject m_leftWing;
    [SerializeField]
    private GameObject m_rightWing;

    private HornetEnemyState m_hornetEnemyState;

    /// <summary>
    /// Counts seconds spent circling inside TARGET_DISTANCE. It keeps its value when the hornet
    /// drifts out of range and is reset only when a dive begins.
    /// </summary>
    private float m_diveChargeTime;

    private void Update()
    {
        // Threat comes first: the closest damageable in aggro range is used only when the threat
        // manager returns nothing.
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
        }

        // Compares squared lengths to skip a square root. With the default aggro range of 10, the
        // target is dropped at 10 units or more, measured in 3D.
        if (m_target != null && (transform.position - m_target.transform.position).sqrMagnitude >= m_aggroRange * m_aggroRange)
        {
            m_target = null;
        }

        switch (m_hornetEnemyState)
        {
            case HornetEnemyState.Flying:
                UpdateFlyingBehaviour();
                break;
            case HornetEnemyState.DiveAttacking:
                UpdateDiveAttackingBehaviour();
                break;
        }
    }

    private void UpdateFlyingBehaviour()
    {
        if (m_target)
        {
            if (GetDistanceWithTarget(m_target.transform.position) < TARGET_DISTANCE)
            {
                FlyAroundTarget(m_target.transform.position);

                // At 60 frames per second, deltaTime is about 0.0167, so the timer passes 3 after
                // roughly 181 frames of circling.
                m_diveChargeTime += Time.deltaTime;
                if (m_diveChargeTime > MAX_DIVE_CHARGE_TIME)
                {
                    m_diveChargeTime = 0;
                    m_hornetEnemyState = HornetEnemyState.DiveAttacking;
                    // The coroutine is started by name, so renaming DiveAttack breaks this call
                    // with no compile error. The state is set first so that Update stops running
                    // flying logic while the coroutine moves the hornet.
                    StartCoroutine("DiveAttack");
                }
            }
            else
            {
                FlyTowardsTarget(m_target.transform.position);
            }

            RotateTowardsTarget(m_target.transform.position);
        }

        FlapWings(FLYING_SPEED);
        SimulateBreathing();
    }

    private void FlyTowardsTarget(Vector3 target)
    {
        Vector3 direction = target - transform.position;
        direction = direction.normalized;
        // Zeroing y after normalizing keeps the flight level but shortens the step. For example,
        // direction (0.6, -0.8, 0) becomes (0.6, 0, 0), so the hornet covers 60% of FLYING_SPEED.
        direction.y = 0;

        transform.Translate(direction * FLYING_SPEED * Time.deltaTime, Space.World);
    }

    private void FlyAroundTarget(Vector3 target)
    {
        // The pivot is raised to the hornet's height so the orbit about world up keeps its
        // altitude. The angle is in degrees and is drawn fresh each call.
        target.y = transform.position.y;

        transform.RotateAround(target, Vector3.up, Random.Range(MIN_CIRCLING_SPEED, MAX_CIRCLING_SPEED));
    }

    private void DiveTowardsTarget(Vector3 target)
    {
        Vector3 direction = target - transform.position;
        direction = direction.normalized;

        // The direction is applied in world space, independent of the current rotation.
        transform.Translate(direction * DIVING_SPEED * Time.deltaTime, Space.World);
    }

    private void UpdateDiveAttackingBehaviour()
    {
        FlapWings(DIVING_SPEED);
        SimulateBreathing();
    }

    private float GetDistanceWithTarget(Vector3 target)
    {
        target.y = transform.position.y;
        return Vector3.Distance(target, transform.position);
    }

    private IEnumerator DiveAttack()
    {
        // Both points are captured once, so the dive follows a fixed path even if the target moves
        // or is lost.
        Vector3 diveTarget = m_target.transform.position;
        diveTarget.y += DIVE_TARGET_Y_OFFSET;

        // The horizontal offset from hornet to target is added past the target. Example: hornet
        // (0,5,0) and target (3,0,4) give offset (3,-5,4) and end (6,0,8); resetting y to 5 gives
        // (6,5,8), while the dive point is (3,1,4).
        Vector3 endPosition = m_target.transform.position - transform.position;
        endPosition = m_target.transform.position - new Vector3(-endPosition.x, 0, -endPosition.z);

        endPosition.y = transform.position.y;

        float distance = Vector3.Distance(diveTarget, transform.position);

        while (distance > DESTINATION_MIN_OFFSET)
        {
            yield return new WaitForFixedUpdate();

            DiveTowardsTarget(diveTarget);
            distance = Vector3.Distance(diveTarget, transform.position);
            // forceY false lets the hornet pitch up or down toward the dive point.
            RotateTowardsTarget(diveTarget, DIVE_ROTATION_SPEED, false);
        }

        distance = Vector3.Distance(endPosition, transform.position);

        // The climb also stops once the hornet is no longer below its starting height.
        while (distance > DESTINATION_MIN_OFFSET && transform.position.y < endPosition.y)
        {
            yield return new WaitForFixedUpdate();

            DiveTowardsTarget(endPosition);
            distance = Vector3.Distance(endPosition, transform.position);
            RotateTowardsTarget(endPosition, DIVE_ROTATION_SPEED, false);
        }

        m_hornetEnemyState = HornetEnemyState.Flying;
    }

    private void RotateTowardsTarget(Vector3 targetPos, float rotation = ROTATION_SPEED, bool forceY = true)
    {
        if (forceY)
        {
            targetPos.y = transform.position.y;
        }

        Vector3 targetDir = targetPos - transform.position;
        float step = rotation * Time.deltaTime;
        // Aims forward at the negated direction, so the transform's forward axis turns away from
        // the target. step caps the turn per frame in radians.
        Vector3 newDir = Vector3.RotateTowards(transform.forward, -targetDir, step, 0f);
        transform.rotation = Quaternion.LookRotation(newDir);
    }

    private void SimulateBreathing()
    {
        Vector3 bodyPos = m_body.transform.position;
        // Adding sin(5t)·deltaTime·0.5 each frame integrates to about -0.1·cos(5t), a bob of
        // roughly ±0.1 units. The head's frequency of 7.5 gives about ±0.067.
        bodyPos.y += Mathf.Sin(Time.time * BODY_BREATHING_OFFSET) * Time.deltaTime * BREATHING_SPEED;
        m_body.transform.position = bodyPos;

        Vector3 headPos = m_head.transform.position;
        headPos.y += Mathf.Sin(Time.time * HEAD_BREATHING_OFFSET) * Time.deltaTime * BREATHING_SPEED;
        m_head.transform.position = headPos;
    }

    private void FlapWings(float animationSpeed)
    {
        // Swings ±30 degrees. A speed of 7 gives a beat of about 0.9 s; 10 gives about 0.63 s.
        float angle = WING_FLAP_ANGLE * Mathf.Sin(Time.time * animationSpeed);

        m_leftWing.transform.localRotation = Quaternion.Euler(0f, 0f, -angle);
        m_rightWing.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
    }

    protected override void Die()
    {
        base.Die();
    }
}
