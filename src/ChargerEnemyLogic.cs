/*
 * Ground enemy on a NavMeshAgent that cycles through three states. It chases its target for 5
 * seconds, then stands still for 3 seconds while a ground decal tracks the target and fades in. It
 * then charges at multiplied speed to the decal's last position, and on arrival a coroutine
 * carries it past that point before chasing resumes. Targets come from the threat manager first
 * and the closest target second, and are dropped beyond aggro range. With no target, nothing
 * updates that frame.
 */
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.HighDefinition;

public class ChargerEnemyLogic : PrototypeEnemyLogic
{
    #region constants

    private const float ROTATION_SPEED = 2f;
    private const float CHASE_ANIM_SPEED = 5f;
    private const float CHARGE_ANIM_SPEED = 20f;
    private const float MAX_CHASE_TIME = 5f;
    private const float MAX_TARGET_TIME = 3f;
    private const float TARGET_DISTANCE = 2.5f;
    private const float CHARGE_SPEED_MULTIPLIER = 5f;
    private const float CHARGE_TARGET_MIN_DISTANCE = 2f;
    private const float DESTINATION_OFFSET = 4f;
    private const float CHARGE_MAX_TIME = 3f;
    private const float CHARGE_OVERSHOOT_MIN_DISTANCE = 0.5f;

    private const float BODY_BREATHING_OFFSET = 5f;
    private const float HEAD_BREATHING_OFFSET = 7.5f;
    private const float BREATHING_SPEED = 0.5f;
    
    private const float CHARGE_TARGETTING_ANIM_LEG_ANGLE = -30f;
    private const float FRONT_LEFT_LEG_ANIM_ANGLE = 30;
    private const float BACK_LEFT_LEG_ANIM_ANGLE = -20;
    private const float FRONT_RIGHT_LEG_ANIM_ANGLE = -30;
    private const float BACK_RIGHT_LEG_ANIM_ANGLE = 20f;
    #endregion
    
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
    
    
    private ChargerEnemyState m_chargerEnemyState;
    private float m_chaseTime;
    
    [SerializeField]
    private DecalProjector m_decalProjector;

    private float m_navMeshAgentDefaultSpeed;
    private bool m_isOvershooting;

    private void Start()
    {
        m_navMeshAgent = GetComponent<NavMeshAgent>();
        // Facing is handled by RotateTowardsTarget, so the agent must not turn the transform
        // itself. The default speed is cached so the charge multiplier can be undone.
        m_navMeshAgent.updateRotation = false;
        m_navMeshAgentDefaultSpeed = m_navMeshAgent.speed;
    }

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
            
            // Without any target, Update returns before the state switch, so animations and the
            // chase timer pause.
            if (!m_target)
            {
                return;
            }
        }

        // Leaving aggro range also returns early but keeps the state, so an unfinished chase
        // resumes with its accumulated time once a target is found again.
        if ((transform.position - m_target.transform.position).sqrMagnitude >= m_aggroRange * m_aggroRange)
        {
            m_target = null;
            return;
        }

        switch (m_chargerEnemyState)
        {
            case ChargerEnemyState.Chasing:
                UpdateChaseBehaviour();
                break;
            case ChargerEnemyState.ChargeTargetting:
                UpdateChargeTargettingBehaviour();
                break;
            case ChargerEnemyState.Charging:
                UpdateChargingBehaviour();
                break;
            default:
                break;
        }
    }

    private void UpdateChaseBehaviour()
    {
        // Within 2.5 horizontal units the agent is stopped and its velocity cleared. Otherwise it
        // repaths to the target's current position every frame.
        if (GetDistanceWithTarget( m_target.transform.position) < TARGET_DISTANCE)
        {
            m_navMeshAgent.isStopped = true;
            m_navMeshAgent.velocity = Vector3.zero;
        }
        else
        {
            m_navMeshAgent.isStopped = false;
            m_navMeshAgent.SetDestination(m_target.transform.position);
        }
        RotateTowardsTarget( m_target.transform.position);
        SimulateBreathing();
        RotateLegs(CHASE_ANIM_SPEED);
        m_chaseTime += Time.deltaTime;
        // Chase time accumulates in this state even while stopped near the target. After more than
        // 5 s the state switches to targeting, and the decal fade is reset so the warning starts
        // invisible.
        if (m_chaseTime > MAX_CHASE_TIME)
        {
            m_chaseTime = 0;
            m_chargerEnemyState = ChargerEnemyState.ChargeTargetting;
            m_decalProjector.fadeFactor = 0;
        }
    }

    private void UpdateChargeTargettingBehaviour()
    {
        m_navMeshAgent.isStopped = true;
        RotateTowardsTarget(m_target.transform.position);
        SimulateBreathing();
        
        RotateFrontLeg(CHARGE_ANIM_SPEED);
        
        //warning ray
        m_decalProjector.gameObject.SetActive(true);
        m_decalProjector.transform.position = m_target.transform.position;
        // The fade rises by frame time divided by 3, so it reaches 1 after about 3 s. Until then
        // the decal is moved onto the target every frame, and its last placement becomes the
        // charge destination.
        m_decalProjector.fadeFactor += Time.deltaTime / MAX_TARGET_TIME;
        if (m_decalProjector.fadeFactor >= 1f)
        {
            // Unparenting keeps the decal at that world position if its former parent moves.
            m_decalProjector.transform.parent = null;
            m_chargerEnemyState = ChargerEnemyState.Charging;
            // Charge speed is 5 times the cached default; AOEAttack restores the default.
            m_navMeshAgent.speed = m_navMeshAgentDefaultSpeed * CHARGE_SPEED_MULTIPLIER;
        }
    }

    private void UpdateChargingBehaviour()
    {
        // While the overshoot coroutine runs, this state does nothing, leaving the agent to the
        // coroutine.
        if (m_isOvershooting)
        {
            return;
        }
        m_navMeshAgent.isStopped = false;
        m_navMeshAgent.SetDestination( m_decalProjector.transform.position);
        RotateTowardsTarget(m_decalProjector.transform.position);
        SimulateBreathing();
        RotateLegs(CHARGE_ANIM_SPEED);
        // Within 2 horizontal units of the decal the overshoot begins. The flag stops the
        // coroutine from being started again on the following frames.
        if (GetDistanceWithTarget(m_decalProjector.transform.position) < CHARGE_TARGET_MIN_DISTANCE)
        {
            m_isOvershooting = true;
            // The coroutine is started by name, so this string must match the method name exactly.
            StartCoroutine("AOEAttack");
        }
    }

    private float GetDistanceWithTarget(Vector3 target)
    {
        target.y = this.transform.position.y;
        return Vector3.Distance(target, this.transform.position);
    }

    private IEnumerator AOEAttack()
    {
        m_decalProjector.gameObject.SetActive(false);
        // RotateTowardsTarget aims forward away from the target, so a point 4 units behind the
        // body lies past the decal along the charge line.
        Vector3 destination = this.transform.position - this.transform.forward * DESTINATION_OFFSET;
        m_navMeshAgent.SetDestination(destination);
        m_navMeshAgent.speed = m_navMeshAgentDefaultSpeed;
        float chargeTime = 0;
        // The loop ends within 0.5 units of that point (full 3D distance) or after 3 s of fixed
        // steps, whichever comes first. Chasing then resumes with the chase time already reset.
        while (Vector3.Distance(this.transform.position, destination) > CHARGE_OVERSHOOT_MIN_DISTANCE
               && chargeTime < CHARGE_MAX_TIME)
        {
            chargeTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        m_isOvershooting = false;
        m_chargerEnemyState = ChargerEnemyState.Chasing;
    }
    
    private void RotateTowardsTarget(Vector3 targetPos)
    {
        targetPos.y = this.transform.position.y;
        Vector3 targetDir = (targetPos - this.transform.position);
        float step = ROTATION_SPEED * Time.deltaTime;
        Vector3 newDir = Vector3.RotateTowards(this.transform.forward, -targetDir, step, 0.0F);
        this.transform.rotation = Quaternion.LookRotation(newDir);
    }

    private void SimulateBreathing()
    {
        Vector3 position = m_body.transform.position;
        position.y += Mathf.Sin(Time.time * BODY_BREATHING_OFFSET) * (Time.deltaTime * BREATHING_SPEED);
        m_body.transform.position = position;
        
        position = m_head.transform.position;
        position.y += Mathf.Sin(Time.time * HEAD_BREATHING_OFFSET) * (Time.deltaTime * BREATHING_SPEED);
        m_head.transform.position = position;
    }

    private void RotateLegs(float animationSpeed)
    {
        // Front left and back right share a sign, as do the other two legs, so diagonal pairs
        // swing together with amplitudes of 30 and 20 degrees.
        m_frontLeftLeg.transform.localRotation =
            Quaternion.Euler(FRONT_LEFT_LEG_ANIM_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0, 0);
        m_backLeftLeg.transform.localRotation =
            Quaternion.Euler(BACK_LEFT_LEG_ANIM_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0, 0);
        m_frontRightLeg.transform.localRotation =
            Quaternion.Euler(FRONT_RIGHT_LEG_ANIM_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0, 0);
        m_backRightLeg.transform.localRotation =
            Quaternion.Euler(BACK_RIGHT_LEG_ANIM_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0, 0);
    }
    
    private void RotateFrontLeg(float animationSpeed)
    {
        // Only the front right leg moves while targeting, swinging up to 30 degrees at the fast
        // charge rate.
        m_frontRightLeg.transform.localRotation =
            Quaternion.Euler(CHARGE_TARGETTING_ANIM_LEG_ANGLE * Mathf.Sin(Time.time * animationSpeed), 0, 0);
    }

    protected override void Die()
    {
        // The decal is destroyed explicitly because a charge may have unparented it, and then
        // destroying this object would not take it along.
        Destroy(m_decalProjector.gameObject);
        base.Die();
    }
}
