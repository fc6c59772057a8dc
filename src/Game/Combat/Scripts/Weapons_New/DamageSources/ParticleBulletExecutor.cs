/*
 * Fires spreads of particle bullets, using one reusable bullet object per shot entry. Init fills
 * three index-aligned lists, taken from ListPool: the default shot first, then each repeat shot,
 * each with its own instantiated bullet and grouping copy. Execute steps an iterator that, while
 * IsAllowed holds, walks those entries in order. For each entry it repositions the entry's bullet,
 * spawns its particles across the grouping and waits that entry's Delay. Every grouping
 * accumulates when the sequence ends, and Update attenuates them only between sequences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine.Utility;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.DamageDealers;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
    public class ParticleBulletExecutor : IDamageSourceExecutor
    {
        public bool IsActive { get; set; }
        public bool IsAllowed { get; set; }
        public bool IsWait { get; set; }
        public BaseDamageDealerConfig DealerConfig { get; set; }
        private ParticleBulletConfig m_config;
        private IEnumerator m_enumerator;
        private bool m_blockAttenuate;
        private WeaponType m_weaponType;
        
        public ParticleBulletExecutor(ParticleBulletConfig config)
        {
            m_config = config;
            // The iterator body runs lazily, so it reads m_shotData only on the first Execute, by
            // which point Init must have filled it.
            Reset();
        }
        
        /// <summary>
        /// Index i of these three lists always describes the same shot entry; Init is the only
        /// place they are filled.
        /// </summary>
        private List<GroupingData> m_groupingData;
        private List<ParticleBullet> m_sources;
        private List<ParticleShotData> m_shotData;

        SoundEvent.Type m_soundType = SoundEvent.Type.NULL;
        private MapNullable<BaseCharacterLogic> m_owner;
        public MapNullable<BaseCharacterLogic> Owner
        {
            get => m_owner;
            set
            {
                m_soundType = SoundEvent.GetType(value, m_soundType);
                m_owner = value;
            }
        }

        public LayerMask LayerMask { get; set; }
        public TargetBitMask TargetMask { get; set; }
        public Transform Transform { get; set; }
        public Action Finalize { get; set; }
        public Func<bool> CheckReload { get; set; }
        public Func<Vector3> GetTargetPoint { get; set; }
        public Func<DamageHandler> GetDamageHandler { get; set; }
        
        public void Init()
        {
            m_sources = ListPool<ParticleBullet>.Pop();
            m_groupingData = ListPool<GroupingData>.Pop();
            m_shotData = ListPool<ParticleShotData>.Pop();
            void Init(ParticleShotData data)
            {
                m_shotData.Add(data);
                m_sources.Add(CreateSource(data));
                // Each entry keeps its own grouping copy, so its spread accumulates and attenuates
                // separately from the other entries.
                m_groupingData.Add(data.GroupingData.Copy());
                if (data.SpawnVisualEffect.IsValid)
                {
                    BehaviourPool<BaseVfx, BaseVfxPool>.Populate(data.SpawnVisualEffect.Value,
                        data.SpawnVisualEffect.Population);
                }
            }
            // The weapon type is read before the sources are created, so their CREATED events
            // carry it.
            m_weaponType = GetDamageHandler().WeaponType;
            // The default shot is index 0; with two repeat shots there are three entries, fired in
            // order 0, 1, 2.
            Init(m_config.DefaultShotData);
            for (int i = 0; i < m_config.RepeatShots.Length; i++)
            {
                Init(m_config.RepeatShots[i]);
            }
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
            // Each entry's bullet is destroyed individually, since every one was instantiated in
            // CreateSource.
            foreach (var source in m_sources)
            {
                source.Destroy();
            }
        }

        public float CalculateCost(int baseCost)
        {
            return baseCost;
        }

        public void Update()
        {
            if (m_blockAttenuate) return;
            for (int i = 0; i < m_groupingData.Count; i++)
            {
                m_groupingData[i].Attenuate();
            }
        }
        
        private Vector3 GetForward()
        {
            var forward = Transform.forward;
            return m_config.AllowXyzRotation ? forward : forward.ProjectOntoPlane(Vector3.up).normalized;
        }
        
        void UpdatePosition(Transform transform)
        {
            transform.position = Transform.position;
        }

        void UpdateRotation(Transform transform, GroupingData groupingData, float factor, Vector3 forward)
        {
            transform.rotation = groupingData.GetRotation(factor, forward);
        }

        private IEnumerator GetEnumerator()
        {
            IsActive = true;
            // Equals 1 plus the number of repeat shots, since Init adds the default entry first.
            var length = m_shotData.Count;
            var lastIndex = length - 1;
            
            while (IsAllowed)
            {
                m_blockAttenuate = true;
                // Same wait as the other executors: the iterator yields until IsWait clears, and
                // ends if IsAllowed is cleared meanwhile.
                while (IsWait)
                {
                    yield return null;
                    if (IsAllowed) continue;
                    m_blockAttenuate = false;
                    yield break;
                }
                
                for (int i = 0; i < length; i++)
                {
                    var shotData = m_shotData[i];
                    var source = m_sources[i];
                    var groupingData = m_groupingData[i];
                    
                    // Owner, masks, sound type and damage handler are reapplied before every shot,
                    // so changes made after Init reach the bullet.
                    SetupSource(source);
                    
                    var instancesCount = shotData.Count;
                    var sourceTransform = source.transform;
                    var forward = GetForward();
                    // Only the position is set here; the rotation is set per particle below.
                    UpdatePosition(sourceTransform);
                    var gapCount = instancesCount - 1;
                    // Four particles give gapCount 3 and factors 0, 1/3, 2/3 and 1; a single
                    // particle uses factor 0.
                    var factor = gapCount <= 0 ? 0 : 1f / gapCount;
                    
                    if (shotData.SpawnVisualEffect.IsValid)
                    {
                        BehaviourPool<BaseVfx, BaseVfxPool>.Get(shotData.SpawnVisualEffect.Value).Pop().Play(Transform);
                    }
                    
                    // The spawn sound is posted once per entry, not once per particle.
                    shotData.SpawnEvent.Post(source.gameObject, m_soundType);
                    
                    for (int j = 0; j < instancesCount; j++)
                    {
                        // The same transform is rotated before each Spawn, so each particle leaves
                        // along its own grouping direction.
                        UpdateRotation(sourceTransform, groupingData, j * factor, forward);
                        source.Spawn();
                    }
                    
                    Finalize?.Invoke();
                    if (CheckReload())
                    {
                        OnFinish();
                        yield break;
                    }

                    // The entry's own Delay is waited before the next entry fires; the last entry
                    // is followed by a single step.
                    if (i == lastIndex)
                    {
                        yield return null;
                    }
                    else for (var delay = shotData.Delay; delay >= 0; delay -= Time.deltaTime)
                    {
                        yield return delay;
                    }
                }

                OnFinish();
            }
        }
        
        private void SetupSource(ParticleBullet source)
        {
            source.Owner = Owner;
            source.LayerMask = LayerMask;
            source.TargetMask = TargetMask;
            source.SoundType = m_soundType;
            source.DamageDealer.DamageHandler = GetDamageHandler();
        }

        private ParticleBullet CreateSource(ParticleShotData shotData)
        {
            // Called once per entry from Init, so each entry owns one instantiated model for the
            // executor's lifetime.
            var model = GameObject.Instantiate(m_config.Model);
            var source = m_config.Create(model);
            var damageDealer = DealerConfig.Create(model.gameObject);
            source.DamageDealer = damageDealer;
            source.ParentTransform = Transform;
            SetupSource(source);
            source.Data = shotData;
            // CREATED is dispatched before source.Init, carrying the weapon type cached in Init.
            EventBus.Dispatch(DamageSourceEvent.CREATED_EVENT, new DamageSourceCreatedEventArgs()
            {
                WeaponType = m_weaponType,
                DamageSource = source
            });
            source.Init();
            return source;
        }
        
        private void OnFinish()
        {
            // Every entry's grouping accumulates once per finished or stopped sequence.
            for (int i = 0; i < m_groupingData.Count; i++)
            {
                m_groupingData[i].Accumulate();
            }
            m_blockAttenuate = false;
        }
    }    
}
