/*
 * Spawns an area damage source each time Execute is allowed. It takes an instance from the pool
 * for the config's prefab, applies the config, and copies the owner, masks, position, damage
 * handler and dealer config onto it. It then activates the instance and calls Finalize. The
 * remaining lifecycle members do nothing.
 */
using System;
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Area
{
    public class AreaDamageSourceExecutor : IDamageSourceExecutor
    {
        /// <summary>
        /// Shared fallback handler, used until GetDamageHandler supplies one.
        /// </summary>
        private static readonly DamageHandler DEFAULT_HANDLER = new DamageHandler();
        
        private AreaDamageSourceConfig m_config;
        private SoundEvent.Type m_soundType = SoundEvent.Type.NULL;
        private MapNullable<BaseCharacterLogic> m_owner;
        private DamageHandler m_damageHandler = DEFAULT_HANDLER;

        public bool IsActive { get; set; }
        public bool IsAllowed { get; set; }
        public bool IsWait { get; set; }
        public BaseDamageDealerConfig DealerConfig { get; set; }
        public MapNullable<BaseCharacterLogic> Owner
        {
            get => m_owner;
            set
            {
                // The sound type is worked out from the new owner, with the previous type passed
                // in as well.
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

        public AreaDamageSourceExecutor(AreaDamageSourceConfig config)
        {
            m_config = config;
        }

        public void Init()
        {
        }

        public bool Execute()
        {
            if (!IsAllowed)
            {
                return false;
            }

            if (IsWait)
            {
                return false;
            }
            
            // Without a GetDamageHandler callback, the handler from the last call, or the shared
            // default, is kept.
            m_damageHandler = GetDamageHandler == null ? 
                m_damageHandler :
                GetDamageHandler.Invoke();
                
            AreaDamageSource instance = BehaviourPool<AreaDamageSource, AreaDamageSourcePool>.Get(m_config.Prefab).Pop();
            m_config.Apply(instance);
            instance.Owner = Owner;
            instance.TargetMask = TargetMask;
            instance.LayerMask = LayerMask;
            // Transform must be set before Execute, since the area spawns at its position.
            instance.transform.position = Transform.position;
            instance.DamageHandler = m_damageHandler;
            instance.DamageDealerConfig = DealerConfig;
            instance.SoundType = m_soundType;
            // Activated last, so OnEnable sees the handler and sound type set above.
            instance.gameObject.SetActive(true);   
            
            Finalize?.Invoke();
            // Always reports false, whether or not an area was spawned.
            return false;
        }

        public void Reset()
        {
        }

        public void Destroy()
        {
        } 

        public float CalculateCost(int baseCost)
        {
            // The cost is passed through unchanged.
            return baseCost;
        }

        public void Update()
        {
        }
    }
}
