/*
 * Drives a creature's damage source through three flags and a factory method. The constructor
 * stores the config, points target lookup at the executor's own Transform, and clears the flags.
 * Execute builds a new source with Create only when the flags allow it, and throws away the
 * result. Destroy just clears the flags again.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using System;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public abstract class BaseCreatureExecutor<T, W> : IDamageSourceExecutor where T : BaseDamageSourceConfig where W : IDamageSource
    {
        protected T m_config = null;

        protected abstract W Create(Transform transform);

        public bool IsActive { get; set; }
        public bool IsAllowed { get; set; }
        public bool IsWait { get; set; }
        public BaseDamageDealerConfig DealerConfig { get; set; }
        public MapNullable<BaseCharacterLogic> Owner { get; set; }
        public LayerMask LayerMask { get; set; }
        public TargetBitMask TargetMask { get; set; }
        public Transform Transform { get; set; }
        public Func<bool> CheckReload { get; set; }
        public Func<Vector3> GetTargetPoint { get; set; }
        public Func<DamageHandler> GetDamageHandler { get; set; }
        Action IDamageSourceExecutor.Finalize { get; set; }
        public WeaponType Type { get; set; }

        public BaseCreatureExecutor(T config)
        {
            m_config = config;
            // DefaultTargetPoint reads Transform only when it is called, so Transform must be
            // assigned before GetTargetPoint is used.
            GetTargetPoint = DefaultTargetPoint;
            Reset();
        }

        Vector3 DefaultTargetPoint()
            => Transform.position;

        /// <summary>
        /// The cost is always zero, whatever baseCost is passed.
        /// </summary>
        public float CalculateCost(int baseCost) => 0f;

        public void Destroy()
        {
            Reset();
        }

        /// <summary>
        /// Example: if IsActive and IsAllowed are true and IsWait is false, Create runs and the
        /// method returns true; if any one of those differs, nothing is created.
        /// </summary>
        public bool Execute()
        {
            if (!IsActive || IsWait || !IsAllowed)
            {
                return false;
            }
            this.Create(Transform);
            return true;
        }

        public virtual void Init()
        {
        }

        public void Reset()
        {
            IsActive = false;
            IsAllowed = false;
            IsWait = false;
        }

        public void Update()
        {
        }
    }
}
