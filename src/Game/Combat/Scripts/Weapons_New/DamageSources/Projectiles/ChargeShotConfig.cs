/*
 * Stores the editable settings for a charge shot: an array of ChargeShotData entries, plus a
 * visual effect and start and end sound events for the final stage. It passes itself to a new
 * ChargeShotExecutor when an executor is requested.
 */
using Game.Combat.Scripts.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.VFX;

using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    [CreateAssetMenu(fileName = "ChargeShotConfig", menuName = "Weapons/DamageSources/Projectiles/ChargeShotConfig")]
    public class ChargeShotConfig : BaseDamageSourceConfig
    {
        /// <summary>
        /// Starts as an empty array rather than null, so code reading ChargeShotData can loop over
        /// it with no null check when no entries are set.
        /// </summary>
        [SerializeField] private ChargeShotData[] m_chargeShotData = new ChargeShotData[0];
        [SerializeField] private SoundEvent m_finalStartEvent;
        [SerializeField] private SoundEvent m_finalEndEvent;
        [SerializeField] private UserManagedVfxNullable m_finalVisualEffect;

        public UserManagedVfxNullable FinalVisualEffect => m_finalVisualEffect;

        public SoundEvent FinalStartEvent => m_finalStartEvent;

        public SoundEvent FinalEndEvent => m_finalEndEvent;

        public ChargeShotData[] ChargeShotData => m_chargeShotData;

        public override IDamageSourceExecutor CreateExecutor()
        {
            // Each call builds a fresh executor that holds a reference to this asset.
            return new ChargeShotExecutor(this);
        }

        public override void OnBeforeSerialize()
        {
            base.OnBeforeSerialize();
        }
    }
}
