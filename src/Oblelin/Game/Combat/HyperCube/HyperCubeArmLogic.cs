/*
 * Deals damage when a player-tagged collider enters this arm's trigger. The arm acts as both
 * damage source and owner, so the damage dealer can read its layer mask, target mask and owning
 * character from it. A fresh damage handler is assigned in Awake, before any trigger can fire. On
 * a successful hit, a pooled impact effect plays at the centre of the struck collider's bounds.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube
{
    public class HyperCubeArmLogic : MonoBehaviour, IDamageSource, IOwner
    {
        [SerializeField] private SimpleDamageDealer m_simpleDamageDealer;
        [SerializeField] private LayerMask m_layerMask;
        [SerializeField] private TargetBitMask m_targetBitMask;
        [SerializeField] private BaseCharacterLogic m_owner;
        [SerializeField] private SelfManagedVfxNullable m_impactVFX;

        /// <summary>
        /// Builds a new MapNullable around the serialized owner on every read.
        /// </summary>
        public MapNullable<BaseCharacterLogic> Owner => new(m_owner);
        public LayerMask LayerMask => m_layerMask;
        public TargetBitMask TargetMask => m_targetBitMask;
        public SimpleDamageDealer DamageDealer => m_simpleDamageDealer;

        private void Awake()
        {
            m_simpleDamageDealer.DamageHandler = new DamageHandler();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                var canDeal = m_simpleDamageDealer.DealTo(other, this, other.transform.position);
                if (canDeal == BaseDamageDealer.Result.SUCCESS)
                {
                    BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_impactVFX.Value).Pop().Play(other.bounds.center);
                }
            }
        }
    }
}
