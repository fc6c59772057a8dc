/*
 * Base for MonoBehaviour damage sources that damage what their colliders touch. Subclasses detect
 * contacts, filter them with IsValidLayer and pass them to HandleCollision. That method deals
 * damage through the serialized dealer at most once per damageable, until a subclass clears
 * m_damagees, and plays the hit effect on success. Setting Owner also updates SoundType, and
 * destroying the component dispatches DESTROYED.
 */
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.DamageDealers;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
    public abstract class SimpleCollisionDamageSource : MonoBehaviour, IDamageSource, IOwner
    {
        private MapNullable<BaseCharacterLogic> m_owner;
        [SerializeField] private SimpleDamageDealer m_damageDealer;
        public BaseDamageDealer DamageDealer => m_damageDealer;
        public MapNullable<BaseCharacterLogic> Owner
        {
            get => m_owner;
            set
            {
                SoundType = SoundEvent.GetType(value, SoundType);
                m_owner = value;
            }
        }
        public LayerMask LayerMask { get; set; }
        public TargetBitMask TargetMask { get; set; }

        [SerializeField] private SelfManagedVfxNullable m_hitVFX;
        [SerializeField] private bool m_useRotationForHitVFX;

        public SoundEvent.Type SoundType { get; set; } = SoundEvent.Type.NULL;
        /// <summary>
        /// Damageables already hit; only subclasses clear it.
        /// </summary>
        protected HashSet<BaseDamageable> m_damagees = new HashSet<BaseDamageable>();
        
        public abstract void Init();
        
        public virtual void Enable()
        {
            enabled = true;
        }

        public virtual void Disable()
        {
            enabled = false;
        }

        public abstract void Destroy();
        
        protected virtual void OnDestroy()
        {
            EventBus.Dispatch(DamageSourceEvent.DESTROYED_EVENT, new DamageSourceDestroyedEventArgs(){DamageSource = this});
        }

        protected bool IsValidLayer(int layerIndex)
        {
            var layer = layerIndex;
            // Layer 8 gives bit 256, so the check passes only when that bit is set in LayerMask.
            var bit = 1 << layer;
            return (LayerMask & bit) == bit;
        }

        protected virtual void HandleCollision(Collider collider, Vector3 collisionPoint)
        {
            // Colliders with no registered damageable, and damageables already hit, are ignored.
            if (!Map<Collider, BaseDamageable>.TryGetValue(collider, out var damageable) || m_damagees.Contains(damageable)) 
                return;
            
            // Only successful deals are recorded, so a failed attempt can hit the same damageable
            // on a later contact.
            if (DamageDealer.DealTo(collider, this, collisionPoint) == BaseDamageDealer.Result.SUCCESS)
            {
                var rotation = m_useRotationForHitVFX ? transform.rotation : Quaternion.identity;
                BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_hitVFX.Value).Pop().Play(collisionPoint, rotation);
                m_damagees.Add(damageable);
            }
        }
    }
}
