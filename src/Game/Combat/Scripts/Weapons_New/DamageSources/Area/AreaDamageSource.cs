/*
 * Pooled area that damages whatever stands in a sphere around it until its duration runs out. An
 * executor sets its fields and then activates it. OnEnable plays the enable sound and loop effect
 * and posts a created event, and OnDisable undoes them and posts a destroyed event. Each Update
 * ticks the per-target cooldowns and the lifetime, and every DamageInterval seconds sweeps the
 * sphere, passing each new target to a pooled damage dealer built from DamageDealerConfig. When
 * the duration ends, Release hands the object to the ReleaseEvent listeners or destroys it.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Area
{
    [RequireComponent(typeof(Collider))]
    public class AreaDamageSource : BulletModel, IDamageSource, IOwner, IReleasable<AreaDamageSource>
    {
        [SerializeField] private LayerMask m_layerMask;
        [SerializeField] private TargetBitMask m_targetBitMask;
        [Min(0f)]
        [SerializeField] private float m_duration;
        [SerializeField] [Min(0f)] private float m_radius = 1f;
        [Min(0f)]
        [SerializeField] private float m_damageCooldown = 1f;
        [SerializeField]
        [Min(0f)] private float m_damageInterval = 0.02f;
        [SerializeField] private bool m_shouldAttachToFloor;
        [SerializeField] private Trap.AttachToFloor m_attachToFloor;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
        [SerializeField] private SelfManagedVfxNullable m_impactVfx;
        [SerializeField] private SelfManagedVfxNullable m_intervalVfx;
        [SerializeField] private UserManagedVfxNullable m_loopVfx;
        [SerializeField] private SoundEvent m_enableEvent;
        [SerializeField] private SoundEvent m_disableEvent;
        [SerializeField] private SoundEvent m_intervalEvent;
        [SerializeField] private SoundEvent m_impactEvent;

        /// <summary>
        /// Static, so every area shares one 128-entry overlap buffer; each sweep clears it when
        /// done.
        /// </summary>
        private static readonly NonAllocRaycast NON_ALLOC_RAYCAST = new NonAllocRaycast(128); 
        /// <summary>
        /// Damageables already handled in the current sweep, so a target with several colliders
        /// gets a single attempt; emptied at the end of each sweep.
        /// </summary>
        private readonly HashSet<BaseDamageable> m_damageables = new HashSet<BaseDamageable>();
        /// <summary>
        /// Targets still on cooldown; entries compare by damageable, so there is at most one per
        /// target.
        /// </summary>
        private readonly List<Cooldown> m_cooldowns = new List<Cooldown>();
        
        private VFX.BaseVfx m_loopVfxInstance;
        /// <summary>
        /// Time left until the next sweep; it is zero when the area is enabled, so the first Update
        /// sweeps at once.
        /// </summary>
        private float m_interval;

        public event Action<AreaDamageSource> ReleaseEvent;  
        
        public MapNullable<BaseCharacterLogic> Owner { get; set; }
        public LayerMask LayerMask
        {
            get => m_layerMask;
            set => m_layerMask = value;
        }
        public TargetBitMask TargetMask
        {
            get => m_targetBitMask;
            set => m_targetBitMask = value;
        }
        public SoundEvent.Type SoundType { get; set; } = SoundEvent.Type.NULL;
        public SoundEvent EnableEvent
        {
            get => m_enableEvent;
            set => m_enableEvent = value;
        }
        public SoundEvent DisableEvent
        {
            get => m_disableEvent;
            set => m_disableEvent = value;
        }
        public SoundEvent IntervalEvent
        {
            get => m_intervalEvent;
            set => m_intervalEvent = value;
        }
        public SoundEvent ImpactEvent
        {
            get => m_impactEvent;
            set => m_impactEvent = value;
        }
        
        public float Radius
        {
            get => m_radius;
            set => m_radius = value;
        }
        public float Duration
        {
            get => m_duration;
            set => m_duration = value;
        }
        public BaseDamageDealerConfig DamageDealerConfig
        {
            get => m_damageDealerConfig;
            set => m_damageDealerConfig = value;
        }
        public float DamageCooldown
        {
            get => m_damageCooldown;
            set => m_damageCooldown = value;
        }
        public float DamageInterval
        {
            get => m_damageInterval;
            set => m_damageInterval = value;
        }
        public SelfManagedVfxNullable ImpactVfx
        {
            get => m_impactVfx;
            set => m_impactVfx = value;
        }
        public SelfManagedVfxNullable IntervalVfx
        {
            get => m_intervalVfx;
            set => m_intervalVfx = value;
        }
        public UserManagedVfxNullable LoopVfx
        {
            get => m_loopVfx;
            set => m_loopVfx = value;
        }

        private void OnEnable()
        {
            if (m_shouldAttachToFloor)
            {
                m_attachToFloor.Execute(transform);
            }
            
            m_enableEvent.Post(gameObject, SoundType);
            
            // The loop effect is taken from the pool here and given back in OnDisable.
            if (m_loopVfx)
            {
                m_loopVfxInstance = BehaviourPool<BaseVfx, BaseVfxPool>.Get((UserManagedVfx)m_loopVfx).Pop().Play(transform.position);
            }
            
            // DamageHandler and SoundType are read here, so they must be set before the object is
            // activated.
            EventBus.Dispatch(DamageSourceEvent.CREATED_EVENT, new DamageSourceCreatedEventArgs
            {
                WeaponType = DamageHandler.WeaponType, 
                DamageSource = this
            });
        }

        private void OnDisable()
        {
            m_disableEvent.Post(gameObject, SoundType);

            if (m_loopVfx)
            {
                m_loopVfxInstance.Stop();
                m_loopVfxInstance.Release();   
            }
            
            EventBus.Dispatch(DamageSourceEvent.DESTROYED_EVENT, new DamageSourceDestroyedEventArgs
            {
                DamageSource = this
            });
        }

        private void ClearReleaseEvent()
        {
            // Subtracting the event's whole invocation list from itself leaves it with no
            // subscribers.
            ReleaseEvent -= ReleaseEvent;
        }
        
        private void OnDestroy()
        {
            ClearReleaseEvent();
        }
        
        private void Release()
        {
            // Resets the interval, so the next use sweeps on its first frame, and drops every
            // pending cooldown.
            m_interval = 0f;
            m_cooldowns.Clear();

            // Listeners are invoked and then unhooked, so a later reuse must subscribe again; with
            // no listener the GameObject is destroyed.
            if (ReleaseEvent != null)
            {
                ReleaseEvent.Invoke(this);
                ClearReleaseEvent();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void Update()
        {
            // Plays the impact sound on the damaged object and, if an impact effect is set, plays
            // it at the hit position.
            void Impact(Vector3 position, GameObject gameObject)
            {
                m_impactEvent.Post(gameObject, SoundType);
                if (m_impactVfx.IsNull)
                {
                    return;
                }
                BehaviourPool<BaseVfx, BaseVfxPool>.Get((SelfManagedVfx)m_impactVfx).Pop().Play(position);
            }
            
            // Cooldowns tick every frame, not only on sweeps.
            UpdateCooldown();

            m_duration -= Time.deltaTime;
            // Once the lifetime is used up, the area releases itself and does nothing more this
            // frame.
            if (m_duration <= 0f)
            {
                Release();
                return;
            }

            if (m_loopVfx)
            {
                // The loop effect follows the area as it moves.
                m_loopVfxInstance.transform.position = transform.position;
            }
            
            m_interval -= Time.deltaTime;
            // Between sweeps nothing more happens this frame.
            if (m_interval > 0f)
            {
                return;
            }
            
            m_intervalEvent.Post(gameObject, SoundType);
            // The timer is set back to the full interval rather than added to, so any overshoot is
            // dropped: with an interval of 0.02 and the timer at -0.005, it becomes 0.02.
            m_interval = m_damageInterval;

            if (m_intervalVfx)
            {
                BehaviourPool<BaseVfx, BaseVfxPool>.Get((SelfManagedVfx)m_intervalVfx).Pop().Play(transform.position);
            }
            
            NON_ALLOC_RAYCAST.SphereOverlap(transform.position, m_radius, m_layerMask);
            // With nothing in range, no dealer is taken from the pool.
            if (NON_ALLOC_RAYCAST.Empty)
            {
                return;
            }

            // One pooled dealer serves the whole sweep; it is reset and given a fresh handler copy
            // for each target, then released after the loop.
            BaseDamageDealer dealerInstance = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(m_damageDealerConfig).Pop();
            int count = NON_ALLOC_RAYCAST.Count;
            for (int i = 0; i < count; i++)
            {
                // Skips colliders without a registered damageable, dead targets and targets
                // already seen in this sweep.
                if (!Map<Collider, BaseDamageable>.TryGetValue(NON_ALLOC_RAYCAST.Results[i].Collider, out BaseDamageable damageable) || 
                    damageable.IsDead || 
                    !m_damageables.Add(damageable))
                {
                    continue;
                }
                
                // A pooled Cooldown is filled in first to act as the lookup key; because equality
                // goes by damageable, Contains finds any pending cooldown for this target whatever
                // its remaining time.
                Cooldown cooldown = IgnoreCheckObjectPool<Cooldown>.Pop();
                cooldown.Damageable = damageable;
                cooldown.Value = m_damageCooldown;

                // A target still on cooldown is skipped, and the key goes back to the pool.
                if (m_cooldowns.Contains(cooldown))
                {
                    IgnoreCheckObjectPool<Cooldown>.Push(cooldown);
                    continue;
                }
                
                Collider collider = damageable.Collider;
                // The target's own collider and position are used for the hit, not the overlap
                // point.
                Vector3 hitPoint = damageable.transform.position;
                dealerInstance.ResetData();
                // Each target gets its own copy of the area's handler, so changes a dealer makes
                // to it don't carry over to the next target.
                dealerInstance.DamageHandler = DamageHandler.Copy();
                BaseDamageDealer.Result result = dealerInstance.TryDealTo(collider, this, hitPoint);
                
                // These results play no impact and start no cooldown, so the target can be tried
                // again on the next sweep.
                if (result is BaseDamageDealer.Result.FAILURE_IS_DEAD or 
                    BaseDamageDealer.Result.FAILURE_TARGET_MASK or 
                    BaseDamageDealer.Result.FAILURE_TRIGGER_NO_DAMAGEABLE or 
                    BaseDamageDealer.Result.FAILURE_NO_DAMAGEABLE)
                {
                    IgnoreCheckObjectPool<Cooldown>.Push(cooldown);
                    continue;
                }
                
                Impact(hitPoint, damageable.gameObject);
                
                // Every other result, SUCCESS included, starts this target's cooldown.
                m_cooldowns.Add(cooldown);
            }

            NON_ALLOC_RAYCAST.Clear();
            dealerInstance.Release();
            
            m_damageables.Clear();
        }

        private void UpdateCooldown()
        {
            // Runs backwards, so removing an entry does not skip the one after it.
            for (int i = m_cooldowns.Count - 1; i >= 0; i--)
            {
                Cooldown cooldown = m_cooldowns[i];
                cooldown.Value -= Time.deltaTime;
                if (cooldown.Value > 0f)
                {
                    continue;
                }
                
                // Expired cooldowns leave the list and return to the pool, which makes the target
                // hittable again.
                m_cooldowns.Remove(cooldown);
                IgnoreCheckObjectPool<Cooldown>.Push(cooldown);
            }
        }

        /// <summary>
        /// The executor replaces this with the handler it was given; each sweep copies it per
        /// target.
        /// </summary>
        public DamageHandler DamageHandler { get; set; } = new DamageHandler();
        
        /// <summary>
        /// Cooldown entry for one damageable. GetHashCode and Equals use only the damageable, so
        /// two entries for the same target are equal whatever their remaining time.
        /// </summary>
        private class Cooldown
        {
            public BaseDamageable Damageable { get; set; }
            public float Value { get; set; }
            
            public override int GetHashCode()
            {
                return Damageable.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return obj.GetHashCode() == GetHashCode();
            }
        }
    }
}
