/*
 * Runs a stationary turret that aims at the first damageable its search finds and fires bullets
 * through a damage source executor. Awake wires the search masks and caches a damage-handler
 * factory. Init must follow every pool pop, since it resets health and the dead flag, hooks death
 * and builds a fresh executor. Each frame Update counts down the cooldown, turns the shoot pivot,
 * arms the executor through Shoot and then lets the executor run. Death, from damage or from
 * Despawn, plays a pooled VFX once and calls Release, which unhooks the death handler and raises
 * ReleaseEvent for the owner.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube
{
    public class HyperCubeTurretLogic : MonoBehaviour, IReleasable<Game.Combat.HyperCube.HyperCubeTurretLogic>
    {
        [SerializeField]
        private float m_health = 100f;
        [SerializeField]
        private float m_cooldown = 0.5f;
        [SerializeField]
        private float m_range = 20f;
        [SerializeField]
        private float m_enableCountdown = 1f;
        [SerializeField]
        private bool m_hasShootAnim = true;

        [SerializeField]
        private Animator m_animator;
        [SerializeField]
        private DamageableSearch m_damageableSearch;
        [SerializeField]
        private BaseDamageable m_damageable;
        [SerializeField]
        private Transform m_shootPivot;
        [SerializeField]
        private Transform m_shootPoint;

        [SerializeField]
        private Oblelin.Engine.General.Runtime.BitMasks.TargetBitMask m_targetBitMask;
        [SerializeField]
        private LayerMask m_targetLayerMask;

        [SerializeField]
        private BulletV2Config m_bulletConfig;
        [SerializeField]
        private BaseDamageDealerConfig m_damageDealerConfig;
        [SerializeField]
        private SelfManagedVfx m_turretDeathVFX;

        /// <summary>
        /// Aim point sits 0.5 units above each target's transform position.
        /// </summary>
        private static readonly Vector3 TARGET_OFFSET = new Vector3(0, 0.5f, 0);
        private const string SHOOT_TRIGGER = "Shoot";
        private const float SEARCH_RADIUS = 360;

        private float m_currentCooldown;
        private int m_shootTriggerHash;
        private bool m_dead;
        private IDamageSourceExecutor m_bulletExecutor;
        private Func<DamageHandler> m_getDamageHandler;

        public BaseDamageable Damageable { get => m_damageable; }

        public event Action<Game.Combat.HyperCube.HyperCubeTurretLogic> ReleaseEvent;

        private void Awake()
        {
            m_damageableSearch.TargetMask = m_targetBitMask;
            m_damageableSearch.LayerMask = m_targetLayerMask;
            // The delegate is built once here and handed to every executor that Init creates.
            m_getDamageHandler = ObjectPool<DamageHandler>.Pop;
        }

        public void Init(BaseCharacterLogic owner)
        {
            m_dead = false;
            m_shootTriggerHash = Animator.StringToHash(SHOOT_TRIGGER);
            m_damageable.Health = m_health;
            // Subscribed on every Init and removed in Release, so a pooled turret that alternates
            // Init and Release keeps a single subscription.
            m_damageable.DeathOfEvent += OnDeath;
            SetupBulletExecutor(owner);
        }

        private void SetupBulletExecutor(BaseCharacterLogic owner)
        {
            // A new executor is created on each Init, and the previous one is dropped.
            m_bulletExecutor = m_bulletConfig.CreateExecutor();
            m_bulletExecutor.Owner = new global::General.DataStructures.MapNullable<BaseCharacterLogic>(owner);
            m_bulletExecutor.GetDamageHandler = m_getDamageHandler;
            m_bulletExecutor.DealerConfig = m_damageDealerConfig;
            m_bulletExecutor.LayerMask = m_targetLayerMask;
            m_bulletExecutor.TargetMask = m_targetBitMask;
            m_bulletExecutor.Transform = m_shootPoint;
            // The reload check always answers false.
            m_bulletExecutor.CheckReload = () => false;
            m_bulletExecutor.Init();
        }

        private void OnEnable()
        {
            // After every activation, the first shot waits m_enableCountdown seconds, which is 1
            // by default.
            m_currentCooldown = m_enableCountdown;
        }

        private void OnDeath(BaseDamageable damageable)
        {
            // Guards against a second run when Despawn and a damage death both reach here, so the
            // VFX and Release happen once.
            if (m_dead)
                return;

            // Effects
            m_dead = true;
            BehaviourPool<BaseVfx, BaseVfxPool>
                .Get(m_turretDeathVFX)
                .Pop()
                .Play(transform.position);
            // Release
            Release();
        }

        public void Despawn()
        {
            // Sends a forced removal down the same path as a damage death.
            OnDeath(GetComponent<BaseDamageable>());
        }

        private void Update()
        {
            IList<BaseDamageable> targets = m_damageableSearch.GetTargets(transform.position, SEARCH_RADIUS, m_range);
            // The cooldown keeps falling with no target, so a returning target can be shot at once
            // if it has run out. Example: with a cooldown of 0.5 and one second without targets,
            // it reaches -0.5 and the next target is shot on its first frame.
            m_currentCooldown -= Time.deltaTime;

            if (targets.Count > 0)
            {
                // Only the first entry of the search result is aimed at, from the shoot point
                // toward 0.5 above it.
                Vector3 direction = (targets[0].transform.position + TARGET_OFFSET) - m_shootPoint.position;
                m_shootPivot.forward = direction;

                // While cooling down with a target, this return also skips the executor's Update
                // and Execute for the frame.
                if (m_currentCooldown > 0)
                    return;
                
                Shoot();
                m_currentCooldown = m_cooldown;
            }
            
            m_bulletExecutor.Update();
            // IsAllowed is set by Shoot and cleared once Execute returns true, so each Shoot
            // allows one successful execution. A false result resets the executor instead.
            if (m_bulletExecutor.Execute())
                m_bulletExecutor.IsAllowed = false;
            else
                m_bulletExecutor.Reset();
        }

        private void Shoot()
        {
            if (m_hasShootAnim)
                m_animator.SetTrigger(m_shootTriggerHash);
            
            m_bulletExecutor.IsAllowed = true;
        }

        public void Release()
        {
            m_damageable.DeathOfEvent -= OnDeath;
            // Unhooked before ReleaseEvent, so the next Init on this pooled turret adds the only
            // subscription.
            m_damageable.DeattachAll();
            ReleaseEvent?.Invoke(this);
        }
    }
}
