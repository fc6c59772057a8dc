/*
 * Fires volleys of freshly instantiated damage sources shaped by separate horizontal and vertical
 * shot groupings. Each repeat creates one plain shot plus InstancesCount minus one shots enabled
 * under a VFX lock, then waits RepeatsDelay. Finalize and CheckReload run after every repeat. The
 * groupings accumulate when a volley ends and attenuate in Update only between volleys. Init does
 * nothing, so the executor is ready once its properties are set.
 */
using System;
using System.Collections;
using Oblelin.Engine.Events;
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
    public class RepeatableExecutor : IDamageSourceExecutor
    {
        private IEnumerator m_enumerator;
        private ProxyBulletConfig m_config;
        private ShotGrouping m_xShotGrouping;
        private ShotGrouping m_yShotGrouping;
        private bool m_blockAttenuate;
        public bool IsActive { get; set; }
        public bool IsAllowed { get; set; }
        public bool IsWait { get; set; }
        public MapNullable<BaseCharacterLogic> Owner { get; set; }
        public BaseDamageDealerConfig DealerConfig { get; set; }
        public LayerMask LayerMask { get; set; }
        public Oblelin.Engine.General.Runtime.BitMasks.TargetBitMask TargetMask { get; set; }
        public Transform Transform { get; set; }
        public Action Finalize { get; set; }
        public Func<bool> CheckReload { get; set; }
        public Func<Vector3> GetTargetPoint { get; set; }
        public Func<DamageHandler> GetDamageHandler { get; set; }

        public RepeatableExecutor(ProxyBulletConfig config)
        {
            m_config = config;
            // Both groupings are built once from the config and persist across volleys.
            m_xShotGrouping = new ShotGrouping(config.XShotGrouping);
            m_yShotGrouping = new ShotGrouping(config.YShotGrouping);
            Reset();
        }

        public void Init()
        {
            
        }

        public bool Execute()
        {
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
        }

        public float CalculateCost(int baseCost)
        {
            return baseCost;
        }

        public void Update()
        {
            if (m_blockAttenuate) return;
            m_xShotGrouping.Attenuate();
            m_yShotGrouping.Attenuate();
        }

        private IEnumerator GetEnumerator()
        {
            IsActive = true;
            // Read when the iterator body starts; the loop below rereads RepeatsCount on each
            // pass.
            var lastIndex = m_config.RepeatsCount - 1;
            
            while (IsAllowed)
            {
                m_blockAttenuate = true;
                while (IsWait)
                {
                    // Same wait as the other executors, but yielding 0 rather than null.
                    yield return 0;
                    if (IsAllowed) continue;
                    m_blockAttenuate = false;
                    yield break;
                }
                
                for (int i = 0; i < m_config.RepeatsCount; i++)
                {
                    // With InstancesCount 4 this makes one plain shot and three locked shots; with
                    // InstancesCount 0 or 1 it makes only the plain shot.
                    Invoke(0, 1, Shot);
                    Invoke(1, m_config.InstancesCount, LockShot);
                    
                    Finalize?.Invoke();
                    if (CheckReload())
                    {
                        OnFinish();
                        yield break;
                    }
                    
                    if (i == lastIndex)
                    {
                        yield return 0;
                    }
                    else for (var delay = m_config.RepeatsDelay; delay >= 0f; delay -= Time.deltaTime)
                    {
                        yield return delay;
                    }
                }

                OnFinish();
            }
        }

        /// <summary>
        /// Calls action once for each i from from up to, but not including, to; nothing runs when
        /// to is not above from.
        /// </summary>
        private void Invoke(int from, int to, Action action)
        {
            for (int i = from; i < to; i++)
            {
                action.Invoke();
            }
        }
        
        private BaseDamageSource CreateSource()
        {
            // Each shot instantiates a new model; nothing here pools these objects.
            var instance = GameObject.Instantiate(m_config.Model).gameObject;
            var source = m_config.Create(instance);
            var dealer = DealerConfig.Create(instance);
            // The handler is assigned before the CREATED event because that event reads the weapon
            // type from the dealer.
            dealer.DamageHandler = GetDamageHandler();
            source.Owner = Owner;
            source.DamageDealer = dealer;
            source.LayerMask = LayerMask;
            source.TargetMask = TargetMask;
            source.ParentTransform = Transform;
            // Only bullets that implement IShotGroupingBullet receive the current accumulation of
            // both groupings.
            if (source is IShotGroupingBullet bullet)
            {
                bullet.XAccumulation = m_xShotGrouping.Accumulation;
                bullet.YAccumulation = m_yShotGrouping.Accumulation;
            }

            EventBus.Dispatch(DamageSourceEvent.CREATED_EVENT, new DamageSourceCreatedEventArgs()
            {
                WeaponType = dealer.DamageHandler.WeaponType,
                DamageSource = source
            });
            return source;
        }

        private void LockShot()
        {
            var source = CreateSource();
            source.Init();
            // The ENABLE VFX filter is locked for this source only around Enable, so the plain
            // first shot of each repeat is the one enabled outside the lock.
            BaseLock<VfxLock, VfxFilter>.Lock(VfxFilter.ENABLE, source);
            source.Enable();
            BaseLock<VfxLock, VfxFilter>.Unlock(VfxFilter.ENABLE, source);
        }

        private void Shot()
        {
            var source = CreateSource();
            source.Init();
            source.Enable();
        }
        
        private void OnFinish()
        {
            m_xShotGrouping.Accumulate();
            m_yShotGrouping.Accumulate();
            m_blockAttenuate = false;
        }
    }
}
