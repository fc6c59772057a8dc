/*
 * Runs the charger's charge attack in phases across updates. First it steers toward the target
 * until it faces within m_lookAtOffset degrees, then presses the primary weapon input. While the
 * weapon winds up, it turns manually and shows a telegraph whose length comes from a sphere cast
 * and a navmesh check. When charging begins, it fixes the charge length once, cancels the attack
 * if the path is blocked, and clears the run animation after that length. It succeeds when the
 * weapon input stops running. OnStart sets the movement flags, obstacle mode, creature action and
 * ignored status effects, and OnEnd restores them.
 */
using Oblelin.Engine;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.VFX;

namespace Oblelin.Game.AI
{
    using Combat;
    using global::Game.Combat.Scripts.Weapons_New;
    [BehaviorDesigner.Runtime.Tasks.TaskCategory("Attack")]
    public class Charge : CharacterAction<ChargerCharacterLogic>
    {
        private const float NAV_HIT_TRESHOLD = 1f;
        private const float TELEGRAPH_Y_OFFSET = 0.1f;

        [SerializeField] private float m_lookAtOffset = 30f;
        [SerializeField] private BehaviorDesigner.Runtime.SharedTransform m_target;
        [SerializeField] private float m_cancelDistance = 15;
        [SerializeField] private float m_wallSafeOffset = 2f;
        [SerializeField] private BehaviorDesigner.Runtime.SharedFloat m_chargeMinDistance = 5f;
        [SerializeField] private BehaviorDesigner.Runtime.SharedFloat m_chargeDistance = 10;
        [SerializeField] private BehaviorDesigner.Runtime.SharedFloat m_chargeEndDistance = 5f;
        [SerializeField] private bool m_navmeshCheck = true;
        [SerializeField] private Vector3 m_rayOffset = new Vector3(0, .5f, 0);
        [SerializeField] private float m_sphereCastRadius = 0.2f;
        [SerializeField] private LayerMask m_checkLayerMask;
        [SerializeField, BitMask] private CreatureActionType m_chargeAction;
        [FlagEnum][SerializeField] private StatusEffectType m_invulnerableSkillEffects = StatusEffectType.STUN | StatusEffectType.KNOCKBACK;

        private static readonly int TELEGRAPH_CONTAINER_ID = Animator.StringToHash("CHARGE_VFX");

        /// <summary>
        /// Fixed buffer for SphereCastNonAlloc. Only as many hits as the array holds (32) can be
        /// reported and checked.
        /// </summary>
        private RaycastHit[] m_nonAllocHits = new RaycastHit[32];
        /// <summary>
        /// The ignored status effects as they were before OnStart, written back in OnEnd.
        /// </summary>
        private StatusEffectType m_currentIgnoredStatusEffects;
        private BaseWeaponLogic m_weaponLogic;
        private AIMovementLogic m_movementLogic;
        private Animator m_animator;
        private Vector3 m_startPosition;
        private bool m_attacked;
        private VisualEffect m_telegraph;
        private ChargerWeapon m_chargerWeapon;
        private float m_chargeDist;
        private bool m_rotated;

        public override void OnAwake()
        {
            base.OnAwake();
            m_movementLogic = GetComponent<AIMovementLogic>();
            m_weaponLogic = GetComponent<AIWeaponLogic>();
            m_animator = GetComponent<Animator>();
            
            // The telegraph starts hidden and is shown only during the wind-up phase of OnUpdate.
            m_telegraph = Character.ChargeTelegraph;
            m_telegraph.gameObject.SetActive(false);
        }

        public override void OnStart()
        {
            m_weaponLogic.Enable();
            m_chargerWeapon = (ChargerWeapon)m_weaponLogic.ActiveWeapon;
            m_movementLogic.FollowNavmesh = false;
            m_attacked = false;
            m_rotated = false;
            m_movementLogic.UpdateRotation = true;

            CombatManager.Instance.SetCreatureAction(transform, m_chargeAction);
            m_movementLogic.SteeringLogic.SetObstacle(true);

            m_animator.ResetTrigger(AnimationParams.CANCEL_ATTACK_HASH);
            
            // The previous flags are saved before m_invulnerableSkillEffects (stun and knockback
            // by default) is OR-ed in. That way OnEnd restores exactly the earlier set instead of
            // clearing bits the character already ignored.
            m_currentIgnoredStatusEffects = Character.Damageable.IgnoredStatusEffects;
            Character.Damageable.IgnoredStatusEffects |= m_invulnerableSkillEffects;
            
            m_movementLogic.UpdateRotation = true;
        }

        /// <summary>
        /// Flattens the direction to the target onto the horizontal plane and passes it to the
        /// movement logic to turn toward. Returns whether the current facing is already within
        /// m_lookAtOffset degrees of it. Example: 20 degrees off with the default of 30 returns
        /// true.
        /// </summary>
        private bool RotateTowardTarget()
        {
            Vector3 dirVector = m_target.Value.transform.position - transform.position;
            dirVector.y = 0;
            dirVector.Normalize();
            Quaternion newRot = Quaternion.FromToRotation(Vector3.forward, dirVector);
            m_movementLogic.SetDirection(dirVector);
            return Quaternion.Angle(transform.rotation, newRot) < m_lookAtOffset;
        }

        /// <summary>
        /// Rotates the transform directly by at most the agent's angular speed times the frame
        /// time, for use after agent rotation is turned off. Example: 120 degrees per second at 60
        /// fps turns at most 2 degrees per frame.
        /// </summary>
        private void ManualRotate()
        {
            Vector3 dirVector = m_target.Value.transform.position - transform.position;
            dirVector.y = 0;
            dirVector.Normalize();
            Quaternion newRot = Quaternion.FromToRotation(Vector3.forward, dirVector);
            transform.rotation =
                Quaternion.RotateTowards(transform.rotation,
                    newRot,
                    m_movementLogic.Agent.angularSpeed * Time.deltaTime);
        }
        
        /// <summary>
        /// Works out how far the charge can run straight ahead, starting from m_chargeDistance. It
        /// takes the nearest sphere-cast hit that is not this transform and fails if any such hit
        /// is nearer than m_chargeMinDistance. The result is shortened by m_wallSafeOffset whenever
        /// the cast reported any hit. Example: charge distance 10, nearest hit at 7 and offset 2
        /// give 5.
        /// </summary>
        private bool GetCorrectedDistance(out float distance)
        {
            Ray ray = new Ray(transform.position + m_rayOffset, transform.forward);
            distance = m_chargeDistance.Value;
            
            int hits = Physics.SphereCastNonAlloc(ray, m_sphereCastRadius, m_nonAllocHits, m_chargeDistance.Value, m_checkLayerMask, QueryTriggerInteraction.Ignore);
            for (int i = 0; i < hits; i++)
            {
                RaycastHit raycastHit = m_nonAllocHits[i];
                if (raycastHit.transform == transform) continue;

                if (raycastHit.distance < m_chargeMinDistance.Value)
                    return false; // Wall too close

                if (raycastHit.distance < distance)
                {
                    distance = raycastHit.distance;
                }
            }

            if (hits > 0)
            {
                distance -= m_wallSafeOffset;
            }
            
            // Navmesh cast
            if (m_navmeshCheck && !NavMesh.SamplePosition(ray.GetPoint(distance), out NavMeshHit navHit, 1f, NavMesh.AllAreas))
            {
                return false; // Left navmesh
            }
            // Reaching here means no hit was nearer than the minimum. With m_navmeshCheck on, it
            // also means a navmesh point lies within 1 unit of the end point; the sampled hit
            // itself is not used.
            return true;
        }

        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            // The task also fails when the target is lost. The distances are squared, so the
            // default of 15 cancels beyond a squared distance of 225.
            if (m_target.Value == null || Vector3.SqrMagnitude(transform.position  - m_target.Value.position) > m_cancelDistance * m_cancelDistance)
            {
                // instantly cancel if too far away
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
            }
            
            if (!m_rotated)
            {
                // The primary input is sent only once the facing is within tolerance. Agent
                // rotation is then turned off, so later turning comes from ManualRotate and
                // SetTargetRotation.
                if (RotateTowardTarget())
                {
                    m_rotated = true;
                    m_weaponLogic.InputUpdate(new WeaponInputData
                    {
                        IsPrimary = true
                    });
                    m_movementLogic.UpdateRotation = false;
                }
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
            }

            // Wind-up phase, lasting until the weapon reports charging. It turns manually, shows
            // the telegraph only while a valid path exists, and ticks the weapon with empty input.
            if (m_chargerWeapon.IsCharging == false)
            {
                ManualRotate();
                if (GetCorrectedDistance(out float d))
                {
                    // The telegraph's Length is set to the corrected distance, so it matches the
                    // run the charge would take from the current facing.
                    m_telegraph.SetFloat("Length", d);
                    m_telegraph.gameObject.SetActive(true);
                }
                else
                {
                    m_telegraph.gameObject.SetActive(false);
                }

                m_weaponLogic.InputUpdate(WeaponInputData.EMPTY);
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
            }
            
            // Runs once, when charging begins. It records the start point and fixes the travel
            // length from the facing at that moment. A blocked or off-navmesh path sets the
            // cancel-attack trigger and fails the task.
            if (!m_attacked)
            {
                m_startPosition = transform.position;
                m_telegraph.gameObject.SetActive(false);
                m_attacked = true;
                if (!GetCorrectedDistance(out m_chargeDist))
                {
                    m_animator.SetTrigger(AnimationParams.CANCEL_ATTACK_HASH);
                    return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
                }

                // The end distance is subtracted so the run animation stops short of the corrected
                // length. Example: corrected 8 and end distance 5 leave 3.
                m_chargeDist -= m_chargeEndDistance.Value;
            }

            // The distances are squared. Once the creature is m_chargeDist from where the charge
            // started, the charge-run animation bool is cleared.
            if ((transform.position - m_startPosition).sqrMagnitude >= m_chargeDist * m_chargeDist)
            {
                m_animator.SetBool(AnimationParams.IS_CHARGE_RUN_HASH, false);
            }

            m_movementLogic.SetTargetRotation();
            
            // Default input keeps the weapon ticking, and while InputUpdate returns true the
            // charge is still in progress.
            if (m_weaponLogic.InputUpdate(default))
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
            }

            // Navmesh following was off during the charge, so the agent is warped to the
            // transform's position before succeeding.
            m_movementLogic.Agent.Warp(transform.position);
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
        }

        public override void OnEnd()
        {
            if (transform == null) return; // Scene end
            
            // OnEnd also runs after a Failure return, so a cancelled charge still gets its
            // creature action cleared, its movement flags reset and its saved status effects
            // restored.
            CombatManager.Instance.SetCreatureAction(transform, CreatureActionType.NONE);
            
            m_telegraph.gameObject.SetActive(false);
            m_weaponLogic.Disable();
            m_movementLogic.SteeringLogic.SetObstacle(false);
            m_movementLogic.FollowNavmesh = true;
            m_movementLogic.UpdateRotation = true;
            m_movementLogic.DisableNeighborCollision = false;
            Character.Damageable.IgnoredStatusEffects = m_currentIgnoredStatusEffects;
        }
    }
}
