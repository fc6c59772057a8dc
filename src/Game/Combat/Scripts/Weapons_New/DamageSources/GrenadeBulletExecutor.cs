/*
 * Fires volleys of pooled, physics-driven grenades from a transform toward a target point, and
 * handles their collisions and explosions. Execute steps one iterator. It waits while IsWait
 * holds, then throws RepeatsCount bursts of InstancesCount grenades spread by the grouping data,
 * with RepeatsDelay between bursts. It keeps looping for as long as IsAllowed stays true. Init
 * must run after DealerConfig, Transform and GetDamageHandler are assigned. Each grenade reports
 * back through its events, which post effects and sounds, start an optional secondary executor and
 * apply the one shared damage dealer.
 */
using System;
using System.Collections;
using Cinemachine.Utility;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.DamageDealers;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
    public class GrenadeBulletExecutor : IDamageSourceExecutor
    {
        public bool IsActive { get; set; }
        public bool IsAllowed { get; set; }
        public bool IsWait { get; set; }
        public BaseDamageDealerConfig DealerConfig { get; set; }

        private GrenadeBulletConfig m_config;
        private IEnumerator m_enumerator;
        private GroupingData m_groupingData;
        private BaseDamageDealer m_damageDealer;

        /// <summary>
        /// True while a volley is being fired or waited on, so Update leaves the grouping alone;
        /// OnFinish and a cancelled wait clear it.
        /// </summary>
        private bool m_blockAttenuate;
        /// <summary>
        /// Set by Destroy and never cleared here; grenades still in flight afterwards explode with
        /// effects and sound but deal no damage.
        /// </summary>
        private bool m_destroyed;
        private WeaponType m_weaponType;

        public GrenadeBulletExecutor(GrenadeBulletConfig config)
        {
            m_config = config;
            // Unless a caller replaces it, the target is MaxDistance ahead along GetForward from
            // the current transform position.
            GetTargetPoint = new Func<Vector3>(DefaultTargetPoint);
            // Reset only creates the iterator; its body first runs on the first Execute, so the
            // fields it reads need only be ready by then.
            Reset();
        }

        private Vector3 DefaultTargetPoint()
        {
            return Transform.position + GetForward() * m_config.MaxDistance;
        }

        private MapNullable<BaseCharacterLogic> m_owner;
        SoundEvent.Type m_soundType = SoundEvent.Type.NULL;
        public MapNullable<BaseCharacterLogic> Owner
        {
            get => m_owner;
            set
            {
                // The sound type is recomputed from each new owner, with the current type passed
                // along, and is used for every sound this executor posts.
                m_soundType = SoundEvent.GetType(value, m_soundType);
                m_owner = value;
            }
        }
        
        public LayerMask LayerMask { get; set; }
        public TargetBitMask TargetMask { get; set; }
        public Transform Transform { get; set; }
        public Action Finalize { get; set; }
        public Func<bool> CheckReload { get; set; }
        public Func<DamageHandler> GetDamageHandler { get; set; }
        public Func<Vector3> GetTargetPoint { get; set; }

        public void Init()
        {
            m_groupingData = m_config.GroupingData;
            m_damageDealer = DealerConfig.Create(Transform.gameObject);
            // The grenade pool is filled up front, and the weapon type is cached for the CREATED
            // events raised in GetSource.
            BehaviourPool<GrenadeBulletModel, GrenadeBulletPool>.Populate(m_config.Model, m_config.Model.Population);
            m_weaponType = GetDamageHandler().WeaponType;
        }

        public bool Execute()
        {
            // Advances the firing iterator one step and returns false once it has ended; after
            // that, only Reset makes it fire again.
            return m_enumerator.MoveNext();
        }

        public void Reset()
        {
            IsActive = false;
            IsAllowed = false;
            IsWait = false;
            m_blockAttenuate = false;
            m_enumerator = GetEnumerator();
        }

        public void Destroy()
        {
            Reset();
            m_destroyed = true;
        }

        public float CalculateCost(int baseCost)
        {
            return baseCost;
        }

        public void Update()
        {
            if (m_blockAttenuate) return;
            m_groupingData.Attenuate();
        }

        private Vector3 GetForward()
        {
            var forward = Transform.forward;
            // Without XYZ rotation the aim is flattened to the horizontal plane. A forward
            // pointing straight up then has zero length, and normalizing it gives a zero vector.
            return m_config.AllowXyzRotation ? forward : forward.ProjectOntoPlane(Vector3.up).normalized;
        }

        private Quaternion GetRotation(GroupingData groupingData, float factor, Vector3 forward)
        {
            return groupingData.GetRotation(factor, forward);
        }

        private IEnumerator GetEnumerator()
        {
            IsActive = true;
            var length = m_config.RepeatsCount;
            var lastIndex = length - 1;
            
            while (IsAllowed)
            {
                m_blockAttenuate = true;
                // Fire is held back while IsWait is set. If IsAllowed is cleared during the wait,
                // the iterator ends without firing.
                while (IsWait)
                {
                    yield return null;
                    if (IsAllowed) continue;
                    IsActive = false;
                    m_blockAttenuate = false;
                    yield break;
                }

                for (int i = 0; i < length; i++)
                {
                    var instancesCount = m_config.InstancesCount;
                    var forward = GetForward();
                    var gapCount = instancesCount - 1;
                    // Spreads instances evenly from 0 to 1 across the grouping. Three instances
                    // give gapCount 2 and factors 0, 0.5 and 1; one instance gets factor 0; zero
                    // instances throw nothing.
                    var factor = gapCount <= 0 ? 0 : 1f / gapCount;

                    var targetPoint = GetTargetPoint() - Transform.position;
                    var distance = targetPoint.magnitude;
                    // The straight-line distance becomes the forward component and the height
                    // difference is kept as y. For a target 2 up and about 10 ahead, flat is
                    // roughly (0, 2, 10.2), which each instance's grouping rotation then orients.
                    var flat = Vector3.forward * distance;
                    flat.y = targetPoint.y;

                    for (int j = 0; j < instancesCount; j++)
                    {
                        var destination = Transform.position + GetRotation(m_groupingData, j * factor, forward) * flat;
                        var source = GetSource(Transform);
                        source.Throw(Transform.position, destination, m_config);
                        // The spawn effect and sounds are posted once per burst, with the first
                        // grenade.
                        if (j <= 0)
                        {
                            if (m_config.SpawnVisualEffect.IsValid)
                            {
                                BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_config.SpawnVisualEffect.Value).Pop().Play(Transform);
                            }

                            m_config.SpawnEvent.Post(Transform.gameObject, m_soundType);
                            m_config.AttachedEvent.Post(source.gameObject, m_soundType);
                        }
                    }

                    Finalize?.Invoke();
                    
                    // When CheckReload reports true after a burst, the volley stops early, the
                    // grouping still accumulates and the iterator ends.
                    if (CheckReload())
                    {
                        OnFinish();
                        yield break;
                    }

                    // The last burst is followed by a single step. Otherwise the iterator yields
                    // while the remaining delay is not negative: RepeatsDelay 0.05 at deltaTime
                    // 0.02 yields three times (0.05, 0.03, 0.01), and a delay of 0 still yields
                    // once.
                    if (i == lastIndex)
                    {
                        yield return null;
                    }
                    else for (var delay = m_config.RepeatsDelay; delay >= 0; delay -= Time.deltaTime)
                    {
                        yield return delay;
                    }
                }

                // After a finished volley the outer loop fires again if IsAllowed is still set.
                OnFinish();
            }
        }

        private void OnCollisionEvent(GrenadeBulletModel source, Collider collider, Vector3 point)
        {
            if (m_config.CollisionVisualEffect.IsValid)
            {
                BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_config.CollisionVisualEffect.Value).Pop().Play(point);
            }
            m_config.CollisionEvent.Post(source.gameObject, m_soundType);
        }

        private void OnExplodeEvent(GrenadeBulletModel source, Collider collider)
        {
            Extra(source);
            
            if (m_config.ExplosionVisualEffect.IsValid)
            {
                BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_config.ExplosionVisualEffect.Value).Pop().Play(source.transform.position);
            }
            m_config.ExplosionEvent.Post(source.gameObject, m_soundType);

            if (!m_destroyed)
            {
                // One damage dealer serves every grenade, so it is reset and given the current
                // damage handler before each explosion.
                m_damageDealer.ResetData();
                m_damageDealer.DamageHandler = GetDamageHandler();
                m_damageDealer.DealTo(collider, source, source.transform.position);
            }
            
            EventBus.Dispatch(DamageSourceEvent.DESTROYED_EVENT, new DamageSourceDestroyedEventArgs(){DamageSource = source});
        }

        private void Extra(GrenadeBulletModel source)
        {
            // Runs only when both the extra dealer config and the extra source config are set.
            if (!m_config.ExtraDamageDealerConfig || !m_config.ExtraDamageSourceConfig) return;
            var executor = m_config.ExtraDamageSourceConfig.Value.CreateExecutor();
            executor.Owner = Owner;
            executor.LayerMask = LayerMask;
            executor.TargetMask = TargetMask;
            executor.DealerConfig = m_config.ExtraDamageDealerConfig;
            executor.Transform = source.transform;
            executor.GetDamageHandler = GetDamageHandler;
            executor.IsAllowed = true;
            executor.Init();
            // The secondary executor sits at the grenade's transform and is advanced exactly one
            // step; nothing here keeps a reference to step it again.
            executor.Execute();
        }

        private void OnFinish()
        {
            // Accumulates the grouping once per finished or stopped volley; Update attenuates it
            // only after this unblocks it.
            m_groupingData.Accumulate();
            m_blockAttenuate = false;
            IsActive = false;
        }
        
        private GrenadeBulletModel GetSource(Transform transform)
        {
            var source = BehaviourPool<GrenadeBulletModel, GrenadeBulletPool>
                .Get(m_config.Model)
                .Pop();
            
            source.ExplodeEvent += OnExplodeEvent;
            source.CollisionEvent += OnCollisionEvent;
            source.Owner = Owner;
            source.LayerMask = LayerMask;
            source.TargetMask = TargetMask;
            
            var position = transform.position;
            var rotation = transform.rotation;
            // Velocities are zeroed, and both the transform and the rigidbody are placed at the
            // firing pose before activation, so the pooled object starts from rest at the muzzle.
            source.Rigidbody.velocity = Vector3.zero;
            source.Rigidbody.angularVelocity = Vector3.zero;
            var sourceTransform = source.transform;
            sourceTransform.position = position;
            sourceTransform.rotation = rotation;
            source.Rigidbody.rotation = rotation;
            source.Rigidbody.position = position;
            
            source.gameObject.SetActive(true);

            EventBus.Dispatch(DamageSourceEvent.CREATED_EVENT, new DamageSourceCreatedEventArgs()
            {
                WeaponType = m_weaponType,
                DamageSource = source
            });
            
            return source;
        }
    }
}
