/*
 * Config asset for the medical ward. It holds the stun field spawned on landing, the heal formula,
 * and the radius, duration, pulse interval, layers, target mask, VFX and Wwise event used while
 * healing.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    [CreateAssetMenu(fileName = "MedicalWardGrenadeConfig", menuName = "Weapons/DamageSources/Explosive/MedicalWardGrenadeConfig")]
    public class MedicalWardGrenadeConfig : GrenadeConfig
    {
        [SerializeField] private FieldDamageSourceConfig m_fieldDamageSourceConfig;
        /// <summary>
        /// Evaluated on each pulse and multiplied by the target's max health to give the heal
        /// amount.
        /// </summary>
        [SerializeField] private AttributeFormula m_healAttributeFormula;
        [SerializeField] private float m_healRadius;
        /// <summary>
        /// Seconds the ward stays active after landing before it destroys itself.
        /// </summary>
        [SerializeField] private float m_healTime;
        /// <summary>
        /// Seconds between heal pulses. A HealTime of 6 with a HealRate of 2 gives about three
        /// pulses.
        /// </summary>
        [SerializeField] private float m_healRate;
        [SerializeField] private LayerMask m_healLayers;
        [SerializeField] private TargetBitMask m_healTargetMask;
        /// <summary>
        /// When this VFX is null, heal pulses play no effect and post no HealEvent.
        /// </summary>
        [SerializeField] private SelfManagedVfxNullable m_healVfx;
        [SerializeField] private AK.Wwise.Event m_healEvent;
        
        public FieldDamageSourceConfig DamageSourceConfig => m_fieldDamageSourceConfig;
        public AttributeFormula HealAttributeFormula => m_healAttributeFormula;
        public float HealRadius => m_healRadius;
        public float HealTime => m_healTime;
        public float HealRate => m_healRate;
        public LayerMask HealLayers => m_healLayers;
        public TargetBitMask HealTargetMask => m_healTargetMask;
        public SelfManagedVfxNullable HealVfx => m_healVfx;
        public AK.Wwise.Event HealEvent => m_healEvent;

        protected override BaseDamageSource Create(ExplosiveModel model) => Create<MedicalWardGrenade, MedicalWardGrenadeConfig, MedicalWardModel>(model);
    }
}
