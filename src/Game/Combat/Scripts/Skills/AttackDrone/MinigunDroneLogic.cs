/*
 * Drives a minigun drone that follows its owner, picks the weakest threatened target nearby and
 * fires at it. Init runs first: it points the movement and rotation logic at the owner and builds
 * a Shooter from the config. Activate then listens for the owner's deal-damage event and pops a
 * graph processor whose targets are this object and both logic components; Update runs that
 * processor every frame. The graph calls UpdateState, Shoot and WeaponIdle, which switch between
 * Combat, Patrol and Normal states on timers and drive the shooter. Deactivate undoes Activate and
 * also runs on destroy.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons.Shooter;
using Game.Drone;
using General.DataStructures;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.AttackDrone
{
    [NSubject]
    public class MinigunDroneLogic : MonoBehaviour, ITargetProvider
    {
        /// <summary>
        /// Pooled processor that exists only between Activate and Deactivate; Update only touches
        /// it while IsActive is true.
        /// </summary>
        private NProcessor m_droneProcessor;
        /// <summary>
        /// Counts down once no target is found; when it drops below zero, the drone leaves Combat
        /// for Patrol.
        /// </summary>
        private float m_combatTimer;
        /// <summary>
        /// Counts down during Patrol; when it drops below zero, the drone returns to Normal.
        /// </summary>
        private float m_patrolTimer;
        private Shooter m_shooter;

        [SerializeField] private Transform m_out;
        [SerializeField] private DroneMovementLogic m_movementLogic;
        [SerializeField] private DroneRotateLogic m_rotateLogic;

        [NProperty] public DroneState DroneState { get; private set; }

        public bool IsActive { get; private set; }
        public MinigunDroneConfig Config { get; set; }
        public LayerMask LayerMask { get; set; }
        public TargetBitMask TargetMask { get; set; }
        public MapNullable<BaseCharacterLogic> Owner { get; set; }
        public System.Func<DamageHandler> GetDamageHandler { get; set; }

        /// <summary>
        /// Current target chosen by SearchTargets. It is null when nothing qualifies, and both
        /// Shoot and GetTarget check for that.
        /// </summary>
        public BaseDamageable m_target { get; set; }
        /// <summary>
        /// Must be assigned before the graph runs UpdateState, because SearchTargets reads its
        /// Threateneds list.
        /// </summary>
        public ThreatSource m_threatSource { get; set; }
        public DroneMovementLogic MovementLogic => m_movementLogic;
        public DroneRotateLogic RotateLogic => m_rotateLogic;

        public void Init()
        {
            // Init reads Owner.Value and Config, so both must be set before it is called.
            m_movementLogic.FollowTarget = Owner.Value.transform;
            m_movementLogic.Config = Config.DroneMovementConfig;

            // The rotation logic asks this object for its aim point through
            // ITargetProvider.GetTarget.
            m_rotateLogic.TargetProvider = this;
            m_rotateLogic.FollowTarget = Owner.Value.transform;
            m_rotateLogic.Config = Config.DroneRotateConfig;

            // A new shooter is built on each Init and fires from the m_out transform; OnDestroy
            // destroys it.
            m_shooter = Config.ShooterConfig.Create();
            m_shooter.Owner = Owner;
            m_shooter.GetDamageHandler = GetDamageHandler;
            m_shooter.Transform = m_out;
            m_shooter.LayerMask = LayerMask;
            m_shooter.TargetMask = TargetMask;
            m_shooter.Init();
        }

        public void Activate()
        {
            // Any damage the owner deals forces Combat state, even when no target is inside the
            // radius.
            EventBus.WithContext(Owner)
                .AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, SetCombatState);

            m_droneProcessor = ObjectPool<NProcessor>.Pop().Init(Config.DroneGraphConfig.EntryNode, Config.DroneGraphConfig);
            NTarget.Add(m_droneProcessor, this);
            NTarget.Add(m_droneProcessor, m_movementLogic);
            NTarget.Add(m_droneProcessor, m_rotateLogic);

            IsActive = true;
        }

        public void Deactivate()
        {
            // The guard makes Deactivate safe to repeat, so OnDestroy after a manual Deactivate
            // does nothing twice.
            if (IsActive == false)
                return;

            // The processor goes back to its pool before its targets are unregistered.
            NProcessorPool.DestroyPush(m_droneProcessor);
            NTarget.Remove(m_droneProcessor, this);
            NTarget.Remove(m_droneProcessor, m_movementLogic);
            NTarget.Remove(m_droneProcessor, m_rotateLogic);

            EventBus.WithContext(Owner).RemoveListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, SetCombatState);
            IsActive = false;
        }

        public void OnDestroy()
        {
            Deactivate();
            m_shooter?.Destroy();
        }

        public bool GetTarget(out Vector3 target)
        {
            // Zero is written first so the out value is defined even when false is returned.
            target = Vector3.zero;
            if (m_target == null)
                return false;
            target = m_target.transform.position;
            return true;
        }

        public Transform GetInteractionTarget()
        {
            // This drone never offers an interaction target.
            return null;
        }

        /// <summary>
        /// Runs the processor only while the drone is active.
        /// </summary>
        private void Update()
        {
            // Before Activate, or after Deactivate, no processor exists, so the graph does not
            // run.
            if (IsActive == false)
                return;
            m_droneProcessor.Process();
        }

        private void SetCombatState(BaseDamageEventArgs args)
        {
            // Adapter that lets the event listener reuse the parameterless version.
            SetCombatState();
        }

        /// <summary>
        /// This does not refresh m_combatTimer, so Combat set by a damage event lasts only as long
        /// as whatever remains of that timer once UpdateState finds no target.
        /// </summary>
        private void SetCombatState()
        {
            DroneState = DroneState.Combat;
        }

        public bool SearchTargets()
        {
            // Picks the living threatened within Config.Radius that has the lowest health. Ties
            // keep the first found, because the comparison is strict. For example, in-range
            // healths of 50, 30 and 30 select the first 30.
            m_target = null;
            var minHealth = float.MaxValue;
            for (var i = 0; i < m_threatSource.Threateneds.Count; i++)
            {
                var threatened = m_threatSource.Threateneds[i];
                if (Vector3.Distance(transform.position, threatened.transform.position) < Config.Radius
                    && threatened.Damageable.IsDead == false
                    && threatened.Damageable.Health < minHealth)
                {
                    m_target = threatened.Damageable;
                    minHealth = threatened.Damageable.Health;
                }
            }

            return m_target != null;
        }

        [NMethod]
        public void UpdateState()
        {
            // A found target refreshes the combat timer on every call. Once none is found, the
            // timer counts down. When it drops below zero, Patrol starts, and the patrol timer is
            // already reduced once in that same call. With holdups of 2 s and 3 s, Combat lasts
            // about 2 s after the last target and Patrol about 3 s more.
            var hasTargets = SearchTargets();
            if (hasTargets)
            {
                DroneState = DroneState.Combat;
                m_combatTimer = Config.CombatHoldupTime;
            }

            if (DroneState == DroneState.Combat && hasTargets == false)
            {
                m_combatTimer -= Time.deltaTime;
                if (m_combatTimer < 0f)
                {
                    DroneState = DroneState.Patrol;
                    m_patrolTimer = Config.PatrolHoldupTime;
                }
            }

            if (DroneState == DroneState.Patrol)
            {
                m_patrolTimer -= Time.deltaTime;
                if (m_patrolTimer < 0f)
                    DroneState = DroneState.Normal;
            }
        }

        [NMethod]
        public void Shoot()
        {
            // Does nothing without an owner or a target, leaving the shooter's last action as it
            // was.
            if(Owner.IsNull() || m_target == null)
                return;
            
            // Builds the target direction from XZ() of the offset between the drone and the
            // target.
            var direction = (m_target.transform.position - transform.position).XZ().normalized;
            var lookRotation = Quaternion.LookRotation(direction);
            // The drone's rotation is reduced to its yaw before the comparison. If the target lies
            // within TargetFaceAngle degrees, the shooter gets ACTIVE; otherwise it gets BLOCKED.
            if (Quaternion.Angle(Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0), lookRotation) <= Config.TargetFaceAngle)
                m_shooter.Update(ShooterAction.ACTIVE);
            else
                m_shooter.Update(ShooterAction.BLOCKED);
        }

        [NMethod]
        public void WeaponIdle()
        {
            // NONE is what the graph sends when the drone should not be firing at all.
            m_shooter.Update(ShooterAction.NONE);
        }
    }
}
