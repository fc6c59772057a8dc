using System.Collections;

using UnityEngine;

using Oblelin.Engine.General.Runtime.BitMasks;

using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.VFX;

using General.DataStructures;

using Game.General.Scripts.Player.Base;

namespace Oblelin.Game
{
    /// <summary>
    /// The mine has no character owner; it reports an empty owner to the damage system.
    /// </summary>
    public class LandMinesLogic : MonoBehaviour, IDamageSource, IOwner
    {
        #region  IOwner Interface

        /// <summary>
        /// This mask drives both the trigger check and the overlap that picks what takes damage.
        /// </summary>
        public LayerMask LayerMask => m_layerMask;
        public TargetBitMask TargetMask => m_targetMask;
        public MapNullable<BaseCharacterLogic> Owner => m_owner;

        #endregion // IOwner Interface

        // Damage dealer
        [SerializeField]
        private SimpleDamageDealer m_damageDealer;

        // Delay for mine to explode after triggered
        [SerializeField]
        private float m_explosionDelay = 1.0f;

        // Layer and target masks
        [SerializeField]
        private LayerMask m_layerMask;
        [SerializeField]
        private TargetBitMask m_targetMask;

        // The radius of the mine explosion
        [SerializeField]
        private float m_explodeRadius = 3.0f;

        // Explode VFX for cueing
        [SerializeField]
        private VFXController m_explodeVFX;

        // Sound Event to play when exploding
        [SerializeField]
        private AK.Wwise.Event m_explodeEvent;

        // The owner of the mine, which is going to be null in this case
        private MapNullable<BaseCharacterLogic> m_owner;

        // private variables
        private bool m_isMineActive;

        // Start is called before the first frame update
        private void Start()
        {
            // Initialize private variables
            m_isMineActive = true;
            // The owner stays empty, so damage from the mine is credited to no character.
            m_owner = new MapNullable<BaseCharacterLogic>();
            // Create a DamageHandler class for the damage dealer to use
            m_damageDealer.DamageHandler = new DamageHandler();
        }

        // Trigger when something enters the landmine collider
        private void OnTriggerEnter(Collider other)
        {
            // After the first trigger the mine ignores further contacts, so one mine explodes
            // once.
            if (!m_isMineActive)
            {
                return;
            }
            // Check if what's hitting the mine is something that
            // the mine is meant to react to based on layer mask
            if ((1 << other.gameObject.layer & m_layerMask.value) > 0)
            {
                StartCoroutine(OnMineTriggered());
            }
        }

        private IEnumerator OnMineTriggered()
        {
            // Cleared before the delay, so anything entering during the countdown does not start a
            // second explosion.
            m_isMineActive = false;
            // Wait for the explosion delay
            yield return new WaitForSeconds(m_explosionDelay);
            // Play the explosion effect
            m_explodeVFX.Instantiate(transform.position, Quaternion.identity);
            m_explodeEvent.Post(gameObject);
            // Everything inside the radius at detonation time is hit, not only the object that set
            // it off.
            var colliders = Physics.OverlapSphere(transform.position, m_explodeRadius, LayerMask);
            // For each objects the explosion hit
            foreach (var hitCollider in colliders)
            {
                // Damage is applied at the nearest point on each collider to the mine's centre.
                m_damageDealer.DealTo(hitCollider, this, hitCollider.ClosestPoint(transform.position));
            }
            // Make the landmine explode
            Destroy(gameObject);
        }
    }
}
