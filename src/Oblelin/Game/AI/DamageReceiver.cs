using Oblelin.Engine.General.Runtime.BitMasks;
using General.DataStructures;
using Game.AI.Scripts;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.AI
{
    //this is the engity that recieves the damage dealt. It contains a baseDamageable entity and a collider, and a reference to a damageable.
    //is calculated by the DamageDealer.
    public abstract class DamageReceiver : MonoBehaviour
    {
        [SerializeField] private TargetBitMask m_targetMask;

        /// <summary>
        /// Collider and damageable are read in Awake, before OnEnable registers the collider.
        /// </summary>
        protected Collider Collider { get; private set; }

        protected IDamageable Damageable { get; private set; }


        public TargetBitMask TargetMask
        {
            get => m_targetMask;
            set => m_targetMask = value;
        }


        protected virtual void Awake()
        {
            Collider = GetComponent<Collider>();
            // Looked up as BaseDamageable on the same GameObject and null when none exists.
            Damageable = GetComponent<BaseDamageable>();
        }

        protected virtual void OnEnable()
        {
            // Registers so dealers can find this receiver from a hit collider, and the entry
            // exists only while the receiver is enabled.
            Map<Collider, DamageReceiver>.Add(Collider, this);
        }

        protected virtual void OnDisable()
        {
            Map<Collider, DamageReceiver>.Remove(Collider);
        }

        public virtual void Receive(Damage damage, DamageStats stats, BaseCharacterLogic owner)
        {
            //play especial effects here such as sounds, fx or some logic that needs to be ran differently for each enemy type.
            damage.Apply(this, Damageable, stats, owner);
        }
    }
}
