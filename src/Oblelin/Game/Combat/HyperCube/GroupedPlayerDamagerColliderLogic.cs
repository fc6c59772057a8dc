/*
 * Damages the player through a trigger collider that belongs to a ColliderGroupLogic shared with
 * other colliders. On entry, damage is attempted only when no other member of the group already
 * overlaps the player. If that attempt fails, the group's DodgedMechanism flag is set. While the
 * flag is on, Update retries against the remembered collider every frame, clears the flag on the
 * first success and plays the impact effect. Both exit and disable report the exit to the group
 * and forget the collider.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube
{
    public class GroupedPlayerDamagerColliderLogic : MonoBehaviour, IDamageSource, IOwner
    {
        [SerializeField] private SimpleDamageDealer m_simpleDamageDealer;

        [SerializeField] private LayerMask m_layerMask;
        public LayerMask LayerMask => m_layerMask;

        [SerializeField] private TargetBitMask m_targetBitMask;
        public TargetBitMask TargetMask => m_targetBitMask;
        [SerializeField] private BaseCharacterLogic m_owner;
        /// <summary>
        /// Wraps the serialized owner in a new MapNullable on every read.
        /// </summary>
        public MapNullable<BaseCharacterLogic> Owner => new MapNullable<BaseCharacterLogic>(m_owner);

        [SerializeField] private SelfManagedVfxNullable m_impactVFX;

        public SimpleDamageDealer DamageDealer => m_simpleDamageDealer;

        [SerializeField] private ColliderGroupLogic m_colliderGroup;

        /// <summary>
        /// A single slot holding the last player collider to enter. A second entry overwrites it,
        /// and any exit clears it.
        /// </summary>
        private Collider m_overlappedCollider;
        
        private void Awake()
        {
            // Gives the dealer a fresh DamageHandler before any trigger or Update can call DealTo.
            m_simpleDamageDealer.DamageHandler = new DamageHandler();
        }

        private void Update()
        {
            // The flag lives on the shared group, so a failed hit recorded by any member lets each
            // member that still holds a collider retry.
            if (m_overlappedCollider != null && m_colliderGroup.DodgedMechanism)
            {
                if (m_simpleDamageDealer.DealTo(m_overlappedCollider, this, m_overlappedCollider.transform.position) == BaseDamageDealer.Result.SUCCESS)
                {
                    m_colliderGroup.DodgedMechanism = false;

                    BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_impactVFX.Value).Pop()
                        .Play(m_overlappedCollider.bounds.center);
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                // The count is read before EnterCollider below, so it excludes this entry; zero
                // means this is the first group member touching the player.
                if (m_colliderGroup.OverlapCount == 0)
                {
                    if (m_simpleDamageDealer.DealTo(other, this, other.transform.position) == BaseDamageDealer.Result.SUCCESS)
                    {
                        BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_impactVFX.Value).Pop().Play(other.bounds.center);
                    }
                    else
                    {
                        m_colliderGroup.DodgedMechanism = true;
                    }
                }
                
                // The overlap is registered whether or not damage was attempted, which blocks
                // later members from hitting on their own entry.
                m_colliderGroup.EnterCollider(other);
                m_overlappedCollider = other;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                m_colliderGroup.ExitCollider(other);
                m_overlappedCollider = null;
            }
        }

        /// <summary>
        /// Reports the exit on disable as well, so the group's overlap count does not stay raised
        /// when this collider turns off while the player is inside it.
        /// </summary>
        private void OnDisable()
        {
            if (m_overlappedCollider != null)
            {
                m_colliderGroup.ExitCollider(m_overlappedCollider);
                m_overlappedCollider = null;
            }
        }
    }
}
