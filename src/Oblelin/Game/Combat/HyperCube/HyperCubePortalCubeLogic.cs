/*
 * A trigger volume that damages the player on contact on behalf of its boss. A hit is tried only
 * while the boss reports portal cube damage as ready; on success a pooled impact effect plays at
 * the player's collider center and the time is stored on the boss. The cube is also the damage
 * source and owner passed to DealTo.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using General.DataStructures;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube
{
    public class HyperCubePortalCubeLogic : MonoBehaviour, IDamageSource, IOwner
    {
        [SerializeField] private SimpleDamageDealer m_simpleDamageDealer;
        [SerializeField] private LayerMask m_layerMask;
        [SerializeField] private TargetBitMask m_targetBitMask;
        [SerializeField] private HyperCubeBossLogic m_owner;
        [SerializeField] private SelfManagedVfxNullable m_impactVFX;

        /// <summary>
        /// Builds a new wrapper around the boss on every read.
        /// </summary>
        public MapNullable<global::Game.General.Scripts.Player.Base.BaseCharacterLogic> Owner => new MapNullable<global::Game.General.Scripts.Player.Base.BaseCharacterLogic>(m_owner);
        public LayerMask LayerMask => m_layerMask;
        public TargetBitMask TargetMask => m_targetBitMask;
        public SimpleDamageDealer DamageDealer => m_simpleDamageDealer;

        private void Awake()
        {
            // Each instance gets its own handler before any trigger can fire.
            m_simpleDamageDealer.DamageHandler = new DamageHandler();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player") && m_owner.IsPortalCubeDamagingReady)
            {
                if (m_simpleDamageDealer.DealTo(other, this, other.transform.position) == BaseDamageDealer.Result.SUCCESS)
                {
                    var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_impactVFX.Value).Pop();
                    vfx.Play(other.bounds.center);
                    // Only a successful hit is recorded, so a rejected DealTo leaves the boss's
                    // last damage time unchanged.
                    m_owner.PortalCubeDamageTime = Time.time;
                }
            }
        }
    }
}
