/*
 * Runs a worm creature's three attacks: fireball, melee and laser, each handled by a damage-source
 * executor built from WormAnomalyWeaponConfig. Init must run before Update, Disable or Destroy,
 * because it casts the owner to WormAnomalyLogic and creates all executors. Each Update ticks the
 * fireball and laser executors first, then lets the base weapon and the input queue
 * animator-driven attacks. The laser attack is a chain of three queued operations keyed on the
 * animator's LaserLoop flag. That chain switches the laser and the worm's IK on and off and places
 * a pooled fire controller at FirePosition.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class WormAnomalyWeapon : BaseWeapon<WormAnomalyWeaponConfig>
    {
        private IDamageSourceExecutor m_fireballExecutor;
        private IDamageSourceExecutor m_meleeExecutor;
        private IDamageSourceExecutor m_laserExecutor;
        private DamageHandler         m_damageHandler;

        private WormAnomalyLogic        m_worm;
        private WormAnomalyFireController m_fireController;

        /// <summary>
        /// World position for the laser's fire controller; it is read when the laser turns on and
        /// on every update of the active-laser operation.
        /// </summary>
        public Vector3 FirePosition { get; set; }

        public WormAnomalyWeapon(WormAnomalyWeaponConfig config) : base(config) { }

        /// <summary>
        /// Requires Init to have created all three executors.
        /// </summary>
        public override void Destroy()
        {
            m_fireballExecutor.Destroy();
            m_meleeExecutor.Destroy();
            m_laserExecutor.Destroy();
        }

        /// <summary>
        /// Turns off IK and the laser at once, without waiting for the queued laser operations to
        /// finish them, then calls Clear.
        /// </summary>
        public override void Disable()
        {
            m_worm.IkEnabled         = false;
            m_laserExecutor.IsActive = false;
            m_laserExecutor.IsAllowed = false;
            Clear();
        }

        public override void Enable()
        {
            Clear();
        }

        /// <summary>
        /// Executors call this for every hit. While the owner exists, the cached handler is
        /// refreshed from it. Once the owner is null, a copy of the last cached handler is
        /// returned, so damage from live sources still has a handler.
        /// </summary>
        private DamageHandler GetDamageHandler()
        {
            if (Owner.IsNull()) return m_damageHandler.Copy();

            return m_damageHandler = Owner.Value.GetDamageHandler();
        }

        public override void Init()
        {
            // The owner must be a WormAnomalyLogic: with any other type, `as` gives null and the
            // ShootingPoint reads below throw.
            m_worm = Owner.Value as WormAnomalyLogic;
            m_damageHandler = Owner.Value.GetDamageHandler();

            m_fireballExecutor                    = Config.FireballConfig.CreateExecutor();
            m_fireballExecutor.Owner              = Owner;
            m_fireballExecutor.GetDamageHandler   = GetDamageHandler;
            m_fireballExecutor.DealerConfig       = Config.FireballDamageDealerConfig;
            m_fireballExecutor.LayerMask          = LayerMask;
            m_fireballExecutor.TargetMask         = TargetMask;
            // Fireball and melee share the shooting point; only the laser uses LaserPoint.
            m_fireballExecutor.Transform          = m_worm.ShootingPoint;
            m_fireballExecutor.CheckReload        = () => false;

            m_meleeExecutor                       = Config.MeleeConfig.CreateExecutor();
            m_meleeExecutor.Owner                 = Owner;
            m_meleeExecutor.GetDamageHandler      = GetDamageHandler;
            m_meleeExecutor.DealerConfig          = Config.MeleeDamageDealerConfig;
            m_meleeExecutor.LayerMask             = LayerMask;
            m_meleeExecutor.TargetMask            = TargetMask;
            m_meleeExecutor.Transform             = m_worm.ShootingPoint;
            m_meleeExecutor.CheckReload           = () => false;

            m_laserExecutor                       = Config.LaserConfig.CreateExecutor();
            m_laserExecutor.Owner                 = Owner;
            m_laserExecutor.GetDamageHandler      = GetDamageHandler;
            // The laser is given its own dealer config, LaserDamageDealerConfig.
            m_laserExecutor.DealerConfig          = Config.LaserDamageDealerConfig;
            m_laserExecutor.LayerMask             = LayerMask;
            m_laserExecutor.TargetMask            = TargetMask;
            m_laserExecutor.Transform             = m_worm.LaserPoint;
            m_laserExecutor.CheckReload           = () => false;

            // Melee is enabled once here and is never ticked in Update; it only runs when
            // DoMeleeAttack calls Execute.
            m_meleeExecutor.IsAllowed             = true;
            m_meleeExecutor.IsActive              = true;
            m_meleeExecutor.IsWait                = false;
            
            // Executors are initialised only after every field above is assigned.
            m_fireballExecutor.Init();
            m_meleeExecutor   .Init();
            m_laserExecutor   .Init();
        }
        
        public override bool Update(WeaponInputData inputData)
        {
            // Executors are ticked before base.Update, so they keep running even on frames where
            // input is ignored.
            m_fireballExecutor.Update();
            m_laserExecutor   .Update();

            // The fireball fires only on an Update after ShootFireball set IsAllowed. The flag is
            // cleared right after, so each ShootFireball call grants at most one Execute.
            if (!m_fireballExecutor.Execute())
                m_fireballExecutor.Reset();

            m_fireballExecutor.IsAllowed = false;

            // The laser is executed every frame, but EnableLaser and DisableLaser gate it through
            // IsActive and IsAllowed.
            if (!m_laserExecutor.Execute())
                m_laserExecutor.Reset();

            if (base.Update(inputData))
                return true;

            // Primary input wins over secondary, and both win over the skill. Queuing the laser
            // still returns false.
            if (inputData.IsPrimary)
            {
                EnqueuePrimaryShoot();
                
                return true;
            }

            if (inputData.IsSecondary)
            {
                EnqueSecondayShoot();

                return true;
            }
            
            if (inputData.IsSkillExecute)
                EnqueueLaser();

            return false;
        }

        private void EnqueuePrimaryShoot()
        {
            // Both flags are reset before the trigger, so the new attack's completion check reads
            // the attack-over flag as false.
            Animator.SetBool(AnimationParams.IS_SHOOT_HASH,       false);
            Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
            Animator.SetTrigger(AnimationParams.ATTACK_HASH);
            
            Enqueue(new Operation { Condition = ConditionIsAttackComplete });
        }

        private void EnqueSecondayShoot()
        {
            Animator.SetBool(AnimationParams.IS_SHOOT_HASH,       false);
            Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
            Animator.SetTrigger(AnimationParams.SECONDARY_ATTACK_HASH);
            
            Enqueue(new Operation { Condition = ConditionIsAttackComplete });
        }

        private bool ConditionIsAttackComplete() => !Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH);
        
        /// <summary>
        /// Only grants permission; the shot itself happens in the next Update.
        /// </summary>
        public void ShootFireball() => m_fireballExecutor.IsAllowed = true;
        
        public void DoMeleeAttack() => m_meleeExecutor.Execute();

        private static readonly int LASER_LOOP_HASH = Animator.StringToHash("LaserLoop");

        /// <summary>
        /// Queues three operations in this order: one finalised by EnableLaser once LaserLoop is
        /// off, one finalised by DisableLaser once it is on (moving the fire controller each
        /// update), and one finalised by EndLaserAttack. LaserLoop is cleared first so the chain
        /// starts from the off state.
        /// </summary>
        public void EnqueueLaser()
        {
            Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
            Animator.SetBool(LASER_LOOP_HASH,                     false);
            Animator.SetTrigger(AnimationParams.SKILL_ATTACK_HASH);
            
            Enqueue(new Operation { Condition = IsLaserDeactive, Finalize = EnableLaser });
            Enqueue(new Operation { Condition = IsLaserActive, Finalize = DisableLaser, Update = UpdateFire });
            Enqueue(new Operation { Condition = ConditionIsAttackComplete, Finalize = EndLaserAttack });
        }

        /// <summary>
        /// Relies on EnableLaser having popped m_fireController; before the first laser it is null.
        /// </summary>
        private void UpdateFire() => m_fireController.transform.position = FirePosition;

        private void EnableLaser()
        {
            m_worm.IkEnabled = true;
            m_laserExecutor.IsActive = true;
            m_laserExecutor.IsAllowed = true;
            
            // Each laser attack pops a fresh controller from the pool keyed by the config's
            // prefab. It is positioned before Setup and activation, so it starts at FirePosition.
            m_fireController = BehaviourPool<WormAnomalyFireController, WormAnomalyFireControllerPool>.Get(Config.FireController).Pop();
            
            m_fireController.Weapon = this;
            m_fireController.LayerMask = LayerMask;
            m_fireController.TargetMask = TargetMask;
            m_fireController.DamageDealerConfig = Config.FireballDamageDealerConfig;
            m_fireController.DamageRate = Config.FireDamageRate;
            m_fireController.FireLifeTime = Config.FireLifetime;
            
            m_fireController.transform.position = FirePosition;
            
            m_fireController.Setup();
            m_fireController.gameObject.SetActive(true);
        }

        /// <summary>
        /// IK stays on here; EndLaserAttack turns it off only after the attack-complete operation.
        /// </summary>
        private void DisableLaser()
        {
            m_laserExecutor.IsActive = false;
            m_laserExecutor.IsAllowed = false;
        }

        private void EndLaserAttack()
        {
            m_worm.IkEnabled = false;
        }

        /// <summary>
        /// Clearing LaserLoop is what the active-laser operation's condition reads, moving the
        /// chain toward DisableLaser.
        /// </summary>
        public void StopLaserDamage()
        {
            Animator.SetBool(LASER_LOOP_HASH, false);
        }

        private bool IsLaserDeactive() => !Animator.GetBool(LASER_LOOP_HASH);
        
        public bool IsLaserActive() => Animator.GetBool(LASER_LOOP_HASH);
    }
}
