/*
 * Teleport task for the sphere anomaly. OnStart makes the creature invulnerable, plays the
 * disappear sound, triggers the secondary-attack animation, registers the blink action with
 * CombatManager and listens for pistol shots from the target. OnUpdate counts down the
 * shot-reaction timer until the animator raises Blink. It then picks a navmesh point with
 * GetBlinkDestination, calls BlinkProcess once, and waits for the attack-over flag. The
 * destination is a random ring around the target, or a sector in front of or behind it if the
 * target shot recently. OnEnd clears the action and stops listening; OnConditionalAbort undoes a
 * blink left half done.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.Combat;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    [TaskCategory("Sphere Anomaly")]
    public class SphereBlink : CharacterAction<SphereAnomalyLogic>
    {
        private static readonly int BLINK_HASH = Animator.StringToHash("Blink");
        /// <summary>
        /// One instance shared by every SphereBlink task; the same object is attached in OnStart,
        /// passed to BlinkProcess and detached on abort.
        /// </summary>
        private static readonly InvulnerableDamageAffect INVULNERABLE_AFFECT = new();

        [SerializeField]
        private BehaviorDesigner.Runtime.SharedTransform m_target;

        /// <summary>
        /// Seconds after a target shot during which blinks use the front and behind sectors.
        /// </summary>
        [SerializeField]
        private float m_attackResetTime = 2f;

        [SerializeField]
        private SharedAIMovementLogic m_movementLogic;

        [SerializeField]
        private RangeFloat m_nonAttackRange;

        [SerializeField]
        private RangeFloat m_attackFrontRange;

        [SerializeField]
        private RangeFloat m_attackBehindRange;

        /// <summary>
        /// Full width in degrees of the front sector, e.g. 80 allows −40° to 40° around the
        /// target's forward.
        /// </summary>
        [SerializeField]
        private float m_frontAngle = 80f;

        /// <summary>
        /// Full width of the behind sector, e.g. 240 allows −120° to 120° around the target's
        /// backward direction.
        /// </summary>
        [SerializeField]
        private float m_behindAngle = 240f;

        [BitMask]
        [SerializeField]
        private CreatureActionType m_blinkAction;

        private PistolWeapon m_targetWeapon;
        private bool m_targetAttacked;
        /// <summary>
        /// Counts down from m_attackResetTime; at 0 or below the target is no longer treated as
        /// having attacked.
        /// </summary>
        private float m_targetAttackTimer;
        private bool m_warped;

        /// <summary>
        /// Number of random destinations tried against the navmesh before falling back to staying
        /// in place.
        /// </summary>
        private const int MAX_POSITION_TRY = 5;
        /// <summary>
        /// Set in OnStart so OnUpdate can fail at once without touching the target.
        /// </summary>
        private bool m_nullTarget;

        public override void OnStart()
        {
            base.OnStart();
            m_nullTarget = false;
            if (m_target.Value == null)
            {
                m_nullTarget = true;
                // Returning here skips the animation, invulnerability and action registration, so
                // OnUpdate must fail right away.
                return;
            }

            m_targetAttacked = false;
            m_targetAttackTimer = 0f;
            // get weapon
            BaseWeaponLogic weaponHolder = m_target.Value.GetComponent<BaseWeaponLogic>();
            if (weaponHolder != null && weaponHolder.ActiveWeapon != null)
            {
                // Shots are tracked only when the target's active weapon is a PistolWeapon; any
                // other weapon leaves the reaction timer unused.
                if (weaponHolder.ActiveWeapon is PistolWeapon pistol)
                {
                    m_targetWeapon = pistol;
                    EventBus
                        .WithContext(m_targetWeapon.Owner.Value.gameObject)
                        .AddListener(UIEvents.ON_PLAYER_SHOOT, OnTargetShoot);
                    
                    // when we get a target that already was shooting
                    // for example when spawning we may get a target that already
                    // attacked so we need to sync states
                    if (m_targetWeapon.SecondaryCooldown > 0 || m_targetWeapon.PrimaryCooldown > 0)
                    {
                        // A cooldown above zero counts as a fresh shot and starts the full
                        // reaction time.
                        OnTargetShoot();
                    }
                }
            }
            
            m_warped = false;
            // Resets stale animator bools so the blink and the finish are not seen as already done
            // from an earlier run.
            Character.Animator.SetBool(BLINK_HASH, false);
            Character.Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
            // attack will pass target position and start animating
            Character.Animator.SetTrigger(AnimationParams.SECONDARY_ATTACK_HASH);
            // Play blink particle effects right now
            Character.Damageable.AttachReceivingAffect(INVULNERABLE_AFFECT);
            Character.PlayDisappearSFX();
            
            // The blink action type stays registered for this transform until OnEnd sets NONE.
            MonoSingleton<CombatManager>.Instance.SetCreatureAction(transform, m_blinkAction);
        }

        public override TaskStatus OnUpdate()
        {
            if (m_nullTarget)
            {
                return TaskStatus.Failure;
            }

            if (!m_warped)
            {
                if (m_targetAttacked)
                {
                    // The timer only runs before the warp; e.g. with 2 s the sectors apply for 2 s
                    // after the last shot.
                    m_targetAttackTimer -= Time.deltaTime;
                    if (m_targetAttackTimer <= 0f)
                    {
                        m_targetAttacked = false;
                    }
                }
                // wait for animation to be finished
                if (Character.Animator.GetBool(BLINK_HASH))
                {
                    bool result = false;
                    NavMeshAgent agent =
                        m_movementLogic.Value.Agent;
                    Vector3 destination = Vector3.zero;
                    for (int i = 0; i < MAX_POSITION_TRY; i++)
                    {
                        // Each try draws a new random point and searches within the agent's radius
                        // on its area mask.
                        if (NavMesh.SamplePosition(GetBlinkDestination(), out NavMeshHit hit, agent.radius, agent.areaMask))
                        {
                            destination = hit.position;
                            result = true;
                            break;
                        }
                    }

                    // last case scenerio revert wrap
                    if (!result)
                    {
                        // If all five tries miss the navmesh, the creature reappears where it
                        // stands.
                        destination = transform.position;
                    }
                    
                    // Runs once; m_warped keeps later frames in the waiting phase below.
                    Character.BlinkProcess(destination, m_target.Value, INVULNERABLE_AFFECT);
                    m_warped = true;
                }
                return TaskStatus.Running;
            }
            // After the warp the task waits for the animator to mark the attack over.
            if (!Character.Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH))
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }

        private Vector3 GetBlinkDestination()
        {
            Transform target = m_target.Value;
            // Without a target, the creature's own position and forward stand in as the centre.
            bool hasNoTarget = target == null;
            Vector3 targetPosition = hasNoTarget ? transform.position : target.position;
            Vector3 targetFwdVector = hasNoTarget ? transform.forward : target.forward;
            Vector3 position = targetPosition;
            // Leads a moving target by one frame, e.g. 5 m/s at 0.02 s shifts the centre by 0.1 m.
            if (SteeringLogic.TryGet(m_target.Value, out SteeringLogic steering))
            {
                position += (Vector3)steering.Velocity * Time.deltaTime;
            }
            // do non attack
            if (!m_targetAttacked)
            {
                // any direction with radius range
                return position + Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) *
                    Vector3.forward * m_nonAttackRange.Random;
            }
            // attack
            bool isFront = Random.Range(0, 2) == 0;
            // Random.Range with int bounds excludes the top value, giving 0 or 1 for an even front
            // or behind choice.
            Vector3 direction = targetFwdVector;
            if (isFront)
            {
                // direction rotate around in front
                direction = Quaternion.Euler(0f, Random.Range(-m_frontAngle * 0.5f, m_frontAngle * 0.5f), 0f) *
                        direction * m_attackFrontRange.Random;
            }else
            {
                // direction rotate around in back
                direction = Quaternion.Euler(0f, Random.Range(-m_behindAngle * 0.5f, m_behindAngle * 0.5f), 0f) *
                        direction * -m_attackBehindRange.Random;
            }
            // In the behind case the negative length flips the rotated forward vector to point
            // behind the target.
            return position + direction;
        }

        public override void OnConditionalAbort()
        {
            base.OnConditionalAbort();
            // if we are invisible and aborted suddenly and in middle
            // of blink make him visible by triggering that event
            if (Character.Hidden)
            {
                // The cleanup runs only while the creature is hidden, so an abort before or after
                // the vanish changes nothing.
                Character.Damageable.DeattachReceivingAffect(INVULNERABLE_AFFECT);
                Character.AbortBlinkProcess();
            }
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Unregisters the blink action set in OnStart.
            MonoSingleton<CombatManager>.Instance.SetCreatureAction(transform, CreatureActionType.NONE);
            // clear target in case BT is running in multiple trees
            // to prevent already attacked problem from previous tree
            // like that rather than OnEnter usage
            m_targetAttacked = false;
            if (m_targetWeapon != null)
            {
                // Removes the listener from the same owner context it was added to.
                EventBus
                    .WithContext(m_targetWeapon.Owner.Value.gameObject)
                    .RemoveListener(UIEvents.ON_PLAYER_SHOOT, OnTargetShoot);
            }
        }

        private void OnTargetShoot()
        {
            // Each new shot restarts the full reaction time instead of adding to it.
            m_targetAttacked = true;
            m_targetAttackTimer = m_attackResetTime;
        }
    }
}
