/*
 * Base character logic for anomaly enemies that adds a pooled, time-limited shield, combat sounds
 * and death handling on top of AICharacterLogic. Setup installs the anomaly status effect handler
 * and subscribes to threat start and clear, and OnDestroy undoes those subscriptions. While a
 * shield is attached, the character's own damageable carries a shared receiving affect that is
 * removed when the shield's death event fires. On death the AI is disabled, any shield is
 * released, and a pooled death effect plays with its sound.
 */
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;

namespace Oblelin.Game.AI
{
    public abstract class AnomalyCharacterLogic : AICharacterLogic
    {
        [SerializeField] protected BehaviorTreeManager m_behaviorTreeManager;
        public BehaviorTreeManager BehaviorManager => m_behaviorTreeManager;
        [SerializeField] protected Transform m_shieldAttachPoint;
        public Transform ShieldAttachPoint => m_shieldAttachPoint;
        [SerializeField] private AnomalyShieldDamageable m_shieldDamageable;
        
        [SerializeField] protected float m_knockbackSpeed = 1f;
        [SerializeField] protected float m_defaultSpeed = 5f;
        [SerializeField] protected float m_defaultAngularSpeed = 120f;
        [SerializeField] protected float m_defaultAcceleration = 10f;
        [SerializeField] protected NavMeshAgent m_agent;
        [SerializeField] protected SelfManagedVfxNullable m_deathVFX;
        [SerializeField] protected AK.Wwise.Event m_deathEvent;
        [SerializeField] private AK.Wwise.Event m_enterCombatEvent;

        private AnomalyShieldDamageable m_shield;
        
        public bool HasShield { get; private set; }
        public bool HasBehaviorTree { get; private set; }

        /// <summary>
        /// Remaining shield lifetime in seconds, or 0 when no shield is attached.
        /// </summary>
        public float ShieldCooldown
        {
            get
            {
                if (!HasShield)
                {
                    return 0;
                }

                return m_shield.LifeTime;
            }
        }
        public float ShieldHealth => m_shield.Health;

        /// <summary>
        /// One shared instance, so the object that is attached is the same one that is detached.
        /// </summary>
        private static readonly InvulnerableDamageAffect INVULNERABLE_AFFECT = new InvulnerableDamageAffect();

        protected override void Awake()
        {
            base.Awake();
            // Cached once so later checks need no null test on the manager.
            HasBehaviorTree = m_behaviorTreeManager != null;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_threatManager.OnThreatCleared -= OnThreatCleared;
            m_threatManager.OnThreatStart -= OnThreatStart;
        }

        protected override void Setup()
        {
            base.Setup();
            StatusEffectHandler = new AnomalyStatusEffectHandler(this);
            StatusEffectHandler.RecalculateCombatStats();
            m_threatManager.OnThreatCleared += OnThreatCleared;
            m_threatManager.OnThreatStart += OnThreatStart;
        }

        protected virtual void OnThreatStart()
        {
            m_enterCombatEvent.Post(gameObject);
        }
        
        protected virtual void OnThreatCleared()
        {
            
        }
        
        /// <summary>
        /// Creates the shield on the first call and only refreshes it on later ones, so the affect
        /// and the death handler are never added twice. The shield's health is a share of the
        /// character's maximum health: with 1000 max and shieldLifePercent 0.25, both its max and
        /// current health become 250, and its lifetime is reset to shieldDuration.
        /// </summary>
        public void AttachShield(float shieldLifePercent, float shieldDuration)
        {
            if (!HasShield)
            {
                HasShield = true;
                m_shield = BehaviourPool<AnomalyShieldDamageable, AnomalyShieldPool>.Get(m_shieldDamageable).Pop();
                // Parented to the attach point with an identity local transform so it follows the
                // character.
                m_shield.transform.parent = m_shieldAttachPoint;
                m_shield.transform.localPosition = Vector3.zero;
                m_shield.transform.localRotation = Quaternion.identity;
                m_shield.transform.localScale = Vector3.one;
                m_shield.TargetMask = Damageable.TargetMask;
                Damageable.AttachReceivingAffect(INVULNERABLE_AFFECT);
                m_shield.DeathEvent += OnShieldDestroyed;
                m_shield.gameObject.SetActive(true);
            }
            m_shield.ResetShield();
            float shieldValue = Damageable.HealthLogic.MaxValue * shieldLifePercent;
            m_shield.LifeTime = shieldDuration;
            m_shield.HealthLogic.MaxValue = shieldValue;
            m_shield.Health = shieldValue;
        }

        protected override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Runs from the shield's death event; it removes the affect, unsubscribes and hands the
        /// shield back through Destroy.
        /// </summary>
        private void OnShieldDestroyed()
        {
            Damageable.DeattachReceivingAffect(INVULNERABLE_AFFECT);
            HasShield = false;
            m_shield.DeathEvent -= OnShieldDestroyed;
            m_shield.Destroy();
        }
        
        protected override void OnDeath()
        {
            base.OnDeath();
            if (HasBehaviorTree)
            {
                BehaviorManager.DisableAI();
            }

            // Unsubscribed before release so the pooled shield no longer calls back into this
            // character.
            if (HasShield)
            {
                m_shield.DeathEvent -= OnShieldDestroyed;
                m_shield.Destroy();
            }
            
            var deathVFX = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_deathVFX.Value).Pop();
            deathVFX.Play(transform.position);
            // The death sound is posted on the effect's object rather than on the character.
            m_deathEvent.Post(deathVFX.gameObject);
        }
        
        /// <summary>
        /// Each override only defers to the base handler.
        /// </summary>
        protected class AnomalyStatusEffectHandler : BaseCharacterLogic.BaseStatusEffectHandler<AnomalyCharacterLogic>
        {
            public AnomalyStatusEffectHandler(AnomalyCharacterLogic anomalyCharacterLogic) : base(anomalyCharacterLogic)
            {
            }

            protected override void Handle(CombatStatsStatusEffect effect)
            {
                base.Handle(effect);
            }

            protected override void Dispose(CombatStatsStatusEffect effect)
            {
                base.Dispose(effect);
            }

            protected override void Handle(DisallowStatusEffect effect)
            {
                base.Handle(effect);
            }
        }
    }
}
