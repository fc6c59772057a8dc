using Oblelin.Engine.General.Runtime.BitMasks;
using Game.AI.Scripts;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.AI
{
    //this is the entity from which damage is emanated. Example - a projectile, a melee attack, etc.
    public abstract class DamageDealer : MonoBehaviour
    {
        /// <summary>
        /// Receivers whose mask this does not contain are skipped by dealers that check it.
        /// </summary>
        [SerializeField] private TargetBitMask m_targetMask;
        [SerializeField] private Damage[] m_damages;

        //this is where a specific DamageDealer will calculate who to damage. Example - a projectile checks if the map of colliders to receivers contains the collider is was colliding with,
        public abstract void DealTo(Vector3 position, DamageStats stats, BaseCharacterLogic owner);

        public abstract void DealTo(Collider collider, DamageStats stats = default, BaseCharacterLogic owner = null);

        public abstract void DealTo(Collision collision, DamageStats stats, BaseCharacterLogic owner);

        public abstract void DealTo(RaycastHit hit, DamageStats stats = default, BaseCharacterLogic owner = null);


        public TargetBitMask TargetMask
        {
            get => m_targetMask;
            set => m_targetMask = value;
        }

        public Damage[] Damages
        {
            get => m_damages;
            set => m_damages = value;
        }


        /// <summary>
        /// Every damage in the list is applied in order to the one receiver, and an empty list
        /// deals nothing.
        /// </summary>
        public virtual void DealTo(DamageReceiver receiver, DamageStats stats, BaseCharacterLogic owner)
        {
            //after find the proper reciever the damage dealer needs to tell it what kind of damage this reciver needs to take, so pass it on to the dealer along with the stats of the damage dealer
            foreach (Damage damage in Damages)
            {
                receiver.Receive(damage, stats, owner);
            }
        }
    }
}
