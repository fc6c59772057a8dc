/*
 * Config asset for the party box. It holds two field configs, one spawned as a debuff that copies
 * the grenade's settings and one as a buff field, plus the layers and target mask used only by the
 * buff field.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    [CreateAssetMenu(fileName = "PartyBoxGrenadeConfig", menuName = "Weapons/DamageSources/Explosive/PartyBoxGrenadeConfig")]
    public class PartyBoxGrenadeConfig : GrenadeConfig
    {
        /// <summary>
        /// The lifetimes of both field configs also decide how long the box object survives after
        /// landing.
        /// </summary>
        [SerializeField] private FieldDamageSourceConfig m_debuffDamageSourceConfig;
        [SerializeField] private FieldDamageSourceConfig m_buffFieldDamageSourceConfig;
        [SerializeField] private LayerMask m_buffFieldLayers;
        [SerializeField] private TargetBitMask m_buffFieldTargetMask;
        
        public FieldDamageSourceConfig DebuffDamageSourceConfig => m_debuffDamageSourceConfig;
        public FieldDamageSourceConfig BuffFieldDamageSourceConfig => m_buffFieldDamageSourceConfig;
        public LayerMask BuffFieldLayers => m_buffFieldLayers;
        public TargetBitMask BuffFieldTargetMask => m_buffFieldTargetMask;

        protected override BaseDamageSource Create(ExplosiveModel model) => Create<PartyBoxGrenade, PartyBoxGrenadeConfig, PartyBoxModel>(model);
    }
}
