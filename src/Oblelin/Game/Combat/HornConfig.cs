/*
 * Asset for the charger's horn: sphere radius, camera impulse strengths, and the pooled impact
 * effect. Create adds a ChargerHorn bound to this asset to a GameObject.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    [CreateAssetMenu(fileName = "HornConfig", menuName = "Weapons/DamageSources/Creatures/HornConfig", order = 0)]
    public class HornConfig : BaseDamageSourceConfig
    {
        /// <summary>
        /// Applied to the horn's SphereCollider at Init. The overlap query scales it by the
        /// transform's lossy y scale.
        /// </summary>
        [SerializeField] float m_radius = 1f;
        /// <summary>
        /// ChargeCollisionImpulse fires on each collision call, and ChargeAttackImpulse on each
        /// DoMeleeDamage call.
        /// </summary>
        [SerializeField] float m_chargeCollisionImpulse = 0.5f;
        [SerializeField] float m_chargeAttackImpulse = 0.5f;
        [SerializeField] float m_targettedAttackImpulse = 0.35f;
        [SerializeField] SelfManagedVfx m_impactVFX;
        public float ChargeCollisionImpulse => m_chargeCollisionImpulse;

        public float ChargeAttackImpulse => m_chargeAttackImpulse;
        public float TargettedAttackImpulse => m_targettedAttackImpulse;

        public SelfManagedVfx ImpactVFX => m_impactVFX;
        public float Radius => m_radius;

        public override BaseDamageSource Create(GameObject gameObject)
        {
            var damageSource = gameObject.AddComponent<ChargerHorn>();
            damageSource.Config = this;
            return damageSource;
        }
    }
}
